/*
 * Turns keyboard keys into a resource the player gains and loses. Six input actions, for moving,
 * turning, interacting and the lamp, start with no binding; a Keys entry, once bound, adds its
 * binding path to one action and shows its letter on the interface. Input callbacks only set flags
 * or call the lamp and the interact target, and FixedUpdate turns the held flags into physics
 * impulses. Traps call LoseKey, which unbinds a random owned key, turns off the collider Trigger
 * for _hitDelay, and ends the game when no key is left; pickups call AddKey to bind a fixed key or
 * restore a random one. An action counts as free exactly when it is disabled, and after each gain
 * or loss a free action is handed to an idle key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using Random = UnityEngine.Random;

public class KeyboardController : MonoBehaviour
{
 
    public PlayerInterface MyInterface;
    public LampeScript Lamp;
    /// <summary>
    /// Turned off by LoseKey and turned back on by FixedUpdate once _currentDelayTime drops below
    /// zero.
    /// </summary>
    public Collider Trigger;
    /// <summary>
    /// One on-screen key: Available means the player owns it, BindedAction is the action it drives
    /// or null when it is owned but idle, and the color of KeyObject's sprite shows that state.
    /// </summary>
    [Serializable]
    public class Keys
    {
        /// <summary>
        /// Passed to InputAction.AddBinding, so it must be an Input System control path.
        /// </summary>
        public string BindingName;
        public GameObject KeyObject;
        public InputAction BindedAction;
        public bool Available;
        public keyValue Key;

        public void SetAction(InputAction action, Color activeColor, PlayerInterface myInterface)
        {
            // A key drives one action: the one it drove before is freed first, binding and letter.
            if (BindedAction != null)
                LoseKey(activeColor, myInterface);
            KeyObject.GetComponent<SpriteRenderer>().color = activeColor;
            SetAction(action, myInterface);
        }
        
        /// <summary>
        /// Binds without recoloring or freeing an earlier action, so callers use it only on idle
        /// keys. The binding is added before the action is enabled, and enabling takes the action
        /// off CheckUnusedAction's free list. The letter shown is the enum name in upper case, e.g.
        /// keyValue.q gives "Q", placed in the spot that matches the action's name; an action with
        /// any other name gets no letter.
        /// </summary>
        public void SetAction(InputAction action, PlayerInterface myInterface)
        {
            action.AddBinding(BindingName);
            action.Enable();
            BindedAction = action;
            Available = true;
            switch (action.name)
            {
                case "forward" :
                    myInterface.AddLetter(PlayerInterface.Spot.Up , Key.ToString().ToUpper());
                    break;
                case "back" :
                    myInterface.AddLetter(PlayerInterface.Spot.Down , Key.ToString().ToUpper());
                    break;
                case "left" :
                    myInterface.AddLetter(PlayerInterface.Spot.Left , Key.ToString().ToUpper());
                    break;
                case "right" :
                    myInterface.AddLetter(PlayerInterface.Spot.Right , Key.ToString().ToUpper());
                    break;
                case "interact" :
                    myInterface.AddLetter(PlayerInterface.Spot.Use , Key.ToString().ToUpper());
                    break;
                case "light" :
                    myInterface.AddLetter(PlayerInterface.Spot.Torch , Key.ToString().ToUpper());
                    break;
            }
        }
         
        /// <summary>
        /// Erases the action's first binding, which is this key's while each action holds one
        /// binding, and disables the action so it counts as free again. The key always ends unowned
        /// with no action, even if it had none.
        /// </summary>
        public void LoseKey(Color lostColor, PlayerInterface myInterface)
        {
            KeyObject.GetComponent<SpriteRenderer>().color = lostColor;
            if (BindedAction != null)
            {
                BindedAction.Disable();
                BindedAction.ChangeBinding(0).Erase();

                switch (BindedAction.name)
                {
                    case "forward" :
                        myInterface.RemoveLetter(PlayerInterface.Spot.Up);
                        break;
                    case "back" :
                        myInterface.RemoveLetter(PlayerInterface.Spot.Down);
                        break;
                    case "left" :
                        myInterface.RemoveLetter(PlayerInterface.Spot.Left);
                        break;
                    case "right" :
                        myInterface.RemoveLetter(PlayerInterface.Spot.Right);
                        break;
                    case "interact" :
                        myInterface.RemoveLetter(PlayerInterface.Spot.Use);
                        break;
                    case "light" :
                        myInterface.RemoveLetter(PlayerInterface.Spot.Torch);
                        break;
                }
            }

            Available = false;
            BindedAction = null;
        }

        /// <summary>
        /// Returns false and changes nothing for a key that is already owned; otherwise owns it,
        /// paints it active and leaves it idle for a later SetAction.
        /// </summary>
        public bool SetAvailable(Color activeColor)
        {
            if (Available)
            {
                return false;
            }
            Available = true;
            KeyObject.GetComponent<SpriteRenderer>().color = activeColor;
            BindedAction = null;
            return true;
        }
    }
    
    /// <summary>
    /// One value per letter; any asks AddKey for a random lost key instead of a fixed one.
    /// </summary>
    public enum keyValue{a,b,c,d,e,f,g,h,i,j,k,l,m,n,o,p,q,r,s,t,u,v,w,x,y,z,any}

    /// <summary>
    /// Created in OnEnable without bindings; bindings come only from Keys.SetAction.
    /// </summary>
    private InputAction _forwardAction, _backAction, _leftAction, _rightAction, _interactAction, _lightAction;
    /// <summary>
    /// Held-state flags written by the input callbacks and read in FixedUpdate.
    /// </summary>
    private bool _forward, _back , _left, _right;
    public List<Keys> allKeys;

    public Color ActiveKeyColor, UnUsedKeyColor, LostKeyColor;

    private Rigidbody _rigidbody;
    private Animator _animator;

    public float MoveSpeed = 1f;
    public float RotationSpeed = 1f;

    internal void OpenMenu()
    {
        MyInterface.OpenMenu();
    }

    private void OnEnable()
    {
        // PassThrough actions report each change of value through performed, so each flag follows
        // the pressed state and canceled clears it; forward also drives the animator's isRunning
        // bool.
        _forwardAction = new InputAction("forward", InputActionType.PassThrough);
        _forwardAction.performed += e =>
        {
            _forward = e.ReadValueAsButton();
            _animator.SetBool("isRunning", e.ReadValueAsButton());
        };
        _forwardAction.canceled += e =>
        {
            _forward = false;
            _animator.SetBool("isRunning", e.ReadValueAsButton());
        };

        _backAction = new InputAction("back", InputActionType.PassThrough);
        _backAction.performed += e => _back = e.ReadValueAsButton();
        _backAction.canceled += e => _back = false;
        
        _leftAction = new InputAction("left", InputActionType.PassThrough);
        _leftAction.performed += e => _left = e.ReadValueAsButton();
        _leftAction.canceled += e => _left = false;
        
        _rightAction = new InputAction("right", InputActionType.PassThrough);
        _rightAction.performed += e => _right = e.ReadValueAsButton();
        _rightAction.canceled += e => _right = false;

        _interactAction = new InputAction("interact", InputActionType.PassThrough);
        // Only a press reaches the target, because the release's performed call passes false and
        // Interact ignores it.
        _interactAction.performed += e => Interact(e.ReadValueAsButton());
        
        _lightAction = new InputAction("light", InputActionType.PassThrough);
        // The lamp stays on only while the light key is held.
        _lightAction.performed += e => UseLight(e.ReadValueAsButton());
        _lightAction.canceled += e => UseLight(false);
    }

    /// <summary>
    /// The actions outlive this object, so they are turned off with it: no key drives a destroyed
    /// player.
    /// </summary>
    private void OnDestroy()
    {
        foreach (var action in new[] { _forwardAction, _backAction, _leftAction, _rightAction, _interactAction, _lightAction })
            action.Disable();
    }

    void Start()
    {
        // Start runs after OnEnable, so the actions exist here; the list must hold a z entry,
        // which always starts bound to forward.
        _rigidbody = GetComponent<Rigidbody>();
        _animator = GetComponent<Animator>();

        allKeys.Find(x => x.Key == keyValue.z).SetAction(_forwardAction, ActiveKeyColor, MyInterface);
        // Keys whose Available flag is set in the inspector are painted active and the rest lost;
        // z is already owned at this point.
        allKeys.ForEach(x => 
        {
            if (x.Available)
            {
                x.KeyObject.GetComponent<SpriteRenderer>().color = ActiveKeyColor;
            }
            else
            {
                x.KeyObject.GetComponent<SpriteRenderer>().color = LostKeyColor;
            }
        });
        // The lamp starts off.
        UseLight(false);
    }

    private void FixedUpdate()
    {
        // One impulse per physics step while a key is held; opposite keys held together cancel
        // each other out.
        if (_forward)
        {
            MoveForward();
        }

        if (_back)
        {
            MoveBack();
        }

        if (_right)
        {
            MoveRight();
        }

        if (_left)
        {
            MoveLeft();
        }

        // Hit countdown: with _hitDelay 1 and a 0.02 s step, Trigger comes back after about 50
        // steps.
        if (!Trigger.enabled)
        {
            _currentDelayTime -= Time.deltaTime;
            if (_currentDelayTime < 0)
            {
                Trigger.enabled = true;
            }
        }
    }

    /// <summary>
    /// Returns false only when any is asked and no key is lost. Fixed keys map q to left, s to
    /// back, d to right, a to light and e to interact; other letters bind nothing in the switch.
    /// </summary>
    public bool AddKey(keyValue key)
    {
        if (key == keyValue.any)
        {
            return AddRandomKey();
        }
        else
        {
            switch (key)
            {
                case keyValue.q:
                    allKeys.Find(x => x.Key == keyValue.q).SetAction(_leftAction, ActiveKeyColor, MyInterface);
                    break;
                
                case keyValue.s:
                    allKeys.Find(x => x.Key == keyValue.s).SetAction(_backAction, ActiveKeyColor, MyInterface);
                    break;
                
                case keyValue.d:
                    allKeys.Find(x => x.Key == keyValue.d).SetAction(_rightAction, ActiveKeyColor, MyInterface);
                    break;
                
                case keyValue.a:
                    allKeys.Find(x => x.Key == keyValue.a).SetAction(_lightAction, ActiveKeyColor, MyInterface);
                    break;
                
                  case keyValue.e:
                      allKeys.Find(x => x.Key == keyValue.e).SetAction(_interactAction, ActiveKeyColor, MyInterface);
                    break;
            } 
            // The fixed action leaves any other key that held it, so it keeps a single binding, and
            // an action freed on the way moves to an idle key, as after a trap.
            Keys owner = allKeys.Find(x => x.Key == key);
            Keys holder = allKeys.Find(x => x != owner && x.BindedAction != null && x.BindedAction == owner.BindedAction);
            if (holder != null)
            {
                // The holder stays owned with no action, so CheckUnusedKey just below counts it as
                // idle.
                holder.BindedAction.ChangeBinding(0).Erase();
                holder.BindedAction = null;
            }
            Keys idleKey = CheckUnusedKey();
            InputAction action = CheckUnusedAction();
            if (action != null && idleKey != null)
            {
                idleKey.SetAction(action, MyInterface);
            }
            return true;
        }
    }

    /// <summary>
    /// Restores one random lost key and gives it a free action if one exists; otherwise the key
    /// stays owned but idle until LoseKey or AddKey hands it an action.
    /// </summary>
    private bool AddRandomKey()
    {
        List<Keys> list = allKeys.FindAll(x => x.Available == false);
        if (list.Count == 0)
            return false;
        
        int index = Random.Range(0, list.Count);
        list[index].SetAvailable(ActiveKeyColor);
        InputAction action = CheckUnusedAction();
        if(action != null)
            list[index].SetAction(action, MyInterface);
        
        return true;
    }

    /// <summary>
    /// Returns a random disabled action, or null when all six are enabled, that is, all bound.
    /// </summary>
    public InputAction CheckUnusedAction()
    {
        List<InputAction> possibilities = new List<InputAction>();
        if (!_forwardAction.enabled)
        {
            possibilities.Add(_forwardAction);
        }
        
        if (!_backAction.enabled)
        {
            possibilities.Add(_backAction);
        }
        
        if (!_leftAction.enabled)
        {
            possibilities.Add(_leftAction);
        }
        
        if (!_rightAction.enabled)
        {
            possibilities.Add(_rightAction);
        }
        
        if (!_interactAction.enabled)
        {
            possibilities.Add(_interactAction);
        }
        
        if (!_lightAction.enabled)
        {
            possibilities.Add(_lightAction);
        }

        if (possibilities.Count == 0)
        {
            return null;
        }
        
        int index = Random.Range(0, possibilities.Count);
        return possibilities[index];
    }
    
    /// <summary>
    /// Seconds that Trigger stays off after a hit; _currentDelayTime counts them down in
    /// FixedUpdate.
    /// </summary>
    private float _hitDelay = 1f;
    private float _currentDelayTime;

    /// <summary>
    /// The key lost is random among the owned ones. Example: with z on forward, q on left, s owned
    /// but idle and the other actions unbound, losing q frees left, and s then gets one of back,
    /// right, interact, light or left at random.
    /// </summary>
    public void LoseKey(keyValue key = keyValue.any)
    {
        Trigger.enabled = false;
        _currentDelayTime = _hitDelay;
        _animator.SetTrigger("isHit");
        List<Keys> list = allKeys.FindAll(x => x.Available);
        // With no owned key left the hit is fatal: the death screen is shown, and disabling this
        // component stops FixedUpdate, so the player no longer moves.
        if (list.Count == 0)
        {
            GameManager.gameManager.ShowDeath();
            enabled = false;
            return;
        }
        
        int index = Random.Range(0, list.Count);
        list[index].LoseKey(LostKeyColor, MyInterface) ;
        Keys idleKey = CheckUnusedKey();
        InputAction action = CheckUnusedAction();
        if (action != null && idleKey != null)
        {
            idleKey.SetAction(action, MyInterface);
        }
    }

    /// <summary>
    /// Picks a random owned key that has no action, or returns null.
    /// </summary>
    public Keys CheckUnusedKey()
    {
        List<Keys> list = allKeys.FindAll(x => x.Available == true && x.BindedAction == null);
        if (list.Count == 0)
            return null;
        
        int index = Random.Range(0, list.Count);
        return list[index];
    }
    
    private InteractInterface _currentInteract;
    
    /// <summary>
    /// The last interactable entered wins; a collider with no InteractInterface in its parents
    /// leaves the current target as it is.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        InteractInterface candidate = other.GetComponentInParent<InteractInterface>();
        if (candidate != null)
        {
            _currentInteract = candidate;
        }
    }

    /// <summary>
    /// Clears the target only when leaving that same interactable through a trigger collider, so
    /// leaving some other object keeps the current target.
    /// </summary>
    public void OnTriggerExit(Collider other)
    {
        if (_currentInteract != null)
        {
            InteractInterface candidate = other.GetComponentInParent<InteractInterface>();
            if (other != null && candidate == _currentInteract && other.isTrigger)
            {
                _currentInteract = null;
            }
        }
    }

    private void UseLight(bool state)
    {
        Lamp.SetState(state);
    }

    private void Interact(bool pressed)
    {
        if (pressed && _currentInteract != null)
        {
            _currentInteract.Interact();
        }
    }

    /// <summary>
    /// Turning uses torque impulses about the body's up axis: positive for right, negative for
    /// left.
    /// </summary>
    private void MoveRight()
    {
        _rigidbody.AddTorque(transform.up * RotationSpeed, ForceMode.Impulse);
    }

    private void MoveLeft()
    {
        _rigidbody.AddTorque(transform.up * -RotationSpeed, ForceMode.Impulse);
    }

    private void MoveBack()
    {
        _rigidbody.AddForce(-transform.forward * MoveSpeed, ForceMode.Impulse);
    }

    public void MoveForward()
    {
        _rigidbody.AddForce(transform.forward * MoveSpeed, ForceMode.Impulse);   
    }
}
