/*
 * Moves a transform directly, without physics. While Z or S is held it travels forward or back at
 * speed units per second, and Q or D turn it at 45 times speed degrees per second, so a speed of 2
 * gives 90. The On methods receive PlayerInput messages and store each pressed state.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class SimpleController : MonoBehaviour
{
    public Vector3 move;
    public float speed;
    private bool _up;
    private bool _right;
    private bool _left;
    private bool _down;
    public void  Update()
    {
        if(_up) transform.position += transform.forward * speed * Time.deltaTime;
        if(_right) transform.Rotate(Vector3.up, 45f * speed * Time.deltaTime);
        if(_down) transform.position -= transform.forward * speed * Time.deltaTime;
        if(_left) transform.Rotate(Vector3.up, -45f * speed * Time.deltaTime);
    }

    public void OnZ(InputValue value)
    {
        _up = value.isPressed;
    }
    
    public void OnQ(InputValue value)
    {
        _left = value.isPressed;
    }
    
    public void OnS(InputValue value)
    {
        _down = value.isPressed;
    }
    
    public void OnD(InputValue value)
    {
        _right = value.isPressed;
    }
}
