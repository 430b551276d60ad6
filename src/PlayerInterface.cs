/*
 * Drives a HUD of six key spots and an animated menu. AddLetter writes a letter into a spot and
 * paints its two images with the on colors, and RemoveLetter clears the text and applies the off
 * colors. OpenMenu toggles the menu through the animator's isActivated flag, Continue forces it
 * closed, and Exit quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInterface : MonoBehaviour
{
    /// <summary>
    /// Each value selects one Letter, Image and PicImage trio below.
    /// </summary>
    public enum Spot
    {
        Up,
        Down,
        Left,
        Right,
        Use,
        Torch
    }

    public Animator animator;
    /// <summary>
    /// Holds the last value written to the animator's isActivated flag, so OpenMenu can flip it.
    /// </summary>
    private bool _currentState;
    
    public Text UpLetter;
    public Image UpImage;
    public Image UpPicImage;

    public Text DownLetter;
    public Image DownImage;
    public Image DownPicImage;

    public Text LeftLetter;
    public Image LeftImage;
    public Image LeftPicImage;

    public Text RightLetter;
    public Image RightImage;
    public Image RightPicImage;

    public Text UseLetter;
    public Image UseImage;
    public Image UsePicImage;

    public Text TorchLetter;
    public Image TorchImage;
    public Image TorchPicImage;
    
    /// <summary>
    /// These colors are shared by all six spots: the Letter colors go to the Image fields and the
    /// Image colors go to the PicImage fields.
    /// </summary>
    public Color LetterOnColor;
    public Color LetterOffColor;
    public Color ImageOnColor;
    public Color ImageOffColor;

    public void AddLetter(Spot spot, string letter)
    {
        // A value outside the six named spots matches no case and leaves the HUD unchanged.
        switch (spot)
        {
            case Spot.Up:
                UpLetter.text = letter;
                UpImage.color = LetterOnColor;
                UpPicImage.color = ImageOnColor;
                return;
            case Spot.Down:
                DownLetter.text = letter;
                DownImage.color = LetterOnColor;
                DownPicImage.color = ImageOnColor;
                return;
            case Spot.Left:
                LeftLetter.text = letter;
                LeftImage.color = LetterOnColor;
                LeftPicImage.color = ImageOnColor;
                return;
            case Spot.Right:
                RightLetter.text = letter;
                RightImage.color = LetterOnColor;
                RightPicImage.color = ImageOnColor;
                return;
            case Spot.Use:
                UseLetter.text = letter;
                UseImage.color = LetterOnColor;
                UsePicImage.color = ImageOnColor;
                return;
            case Spot.Torch:
                TorchLetter.text = letter;
                TorchImage.color = LetterOnColor;
                TorchPicImage.color = ImageOnColor;
                return;
        }
    }

    public void RemoveLetter(Spot spot)
    {
        // Mirrors AddLetter, using an empty string and the off colors, so a removed spot shows
        // nothing.
        switch (spot)
        {
            case Spot.Up:
                UpLetter.text = "";
                UpImage.color = LetterOffColor;
                UpPicImage.color = ImageOffColor;
                return;
            case Spot.Down:
                DownLetter.text = "";
                DownImage.color = LetterOffColor;
                DownPicImage.color = ImageOffColor;
                return;
            case Spot.Left:
                LeftLetter.text = "";
                LeftImage.color = LetterOffColor;
                LeftPicImage.color = ImageOffColor;
                return;
            case Spot.Right:
                RightLetter.text = "";
                RightImage.color = LetterOffColor;
                RightPicImage.color = ImageOffColor;
                return;
            case Spot.Use:
                UseLetter.text = "";
                UseImage.color = LetterOffColor;
                UsePicImage.color = ImageOffColor;
                return;
            case Spot.Torch:
                TorchLetter.text = "";
                TorchImage.color = LetterOffColor;
                TorchPicImage.color = ImageOffColor;
                return;
        }
    }

    internal void OpenMenu()
    {
        // Calling this twice opens and then closes the menu.
        _currentState = !_currentState;
        animator.SetBool("isActivated", _currentState);
    }

    public void Continue()
    {
        // Also resets the stored state, so the next OpenMenu opens the menu instead of closing it.
        _currentState = false;
        animator.SetBool("isActivated", _currentState); 
    }

    public void Exit()
    {
        // This has no effect when running inside the Unity editor.
        Application.Quit();
    }
}
