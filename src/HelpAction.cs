/*
 * Plays an animated help screen in place of the main camera. Start positions this camera on the
 * main one and swaps the audio listeners. It sends GameOpen(false) to the "Monolith" object, loads
 * the current page, and then starts the phase machine in Update. Update steers the camera to x 0,
 * z -100, sinks it underground, slides the help panel in, and waits while OnGUI lets the user page
 * through itsHelpText. After the close button, it slides the panel out, raises the camera back to
 * the main camera's height, restores listeners and player control, and destroys itself. Static
 * fields hold the player, the plane and the current page across instances.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HelpAction : MonoBehaviour
{

    public TextAsset[] itsHelpText;

    public AudioClip itsClickSoundClip;

    public float itsClickSoundVolume;

    public AudioClip itsLandingSoundClip;

    public float itsLandingSoundVolume;

    public GUIStyle itsHelpStyle;

    public GUIStyle itsPageLtStyle;

    public GUIStyle itsPageRtStyle;

    /// <summary>
    /// Indexed by screen position: 0 first page, 1 previous, 2 close, 3 next, 4 last;
    /// itsDisableButtonPicture uses the same indices.
    /// </summary>
    public GUIStyle[] itsNavButtonStyle = new GUIStyle[5];

    public Texture2D[] itsDisableButtonPicture = new Texture2D[4];

    [System.NonSerialized]
    private static GameObject itsGamePlayer;

    [System.NonSerialized]
    private static GameObject itsUnderGroundPlane;

    /// <summary>
    /// Static, so reopening help shows the page the user last viewed.
    /// </summary>
    [System.NonSerialized]
    private static int itsHelpPage;

    private Transform itsTransform;

    private AudioSource itsAudio;

    private Transform itsPlayerTransform;

    private GamePlayerController itsPlayerController;

    /// <summary>
    /// Phases: 0 startup, 1 steer into place, 2 sink, 3 slide panel in, 4 interactive, 5–6 slide
    /// out, 7–9 rise and settle, 10 restore, 11 waiting for destruction.
    /// </summary>
    private int itsPhase;

    /// <summary>
    /// World-space velocity and yaw speed in degrees per second, applied at the end of every Update
    /// whatever the phase.
    /// </summary>
    private Vector3 itsSpeedW;

    private float itsSpeedR;

    private float itsHelpPosY;

    private string itsHelpString;

    private string itsPageString;

    private string itsPageLengthString;

    private Matrix4x4 itsGuiMatrix;

    public virtual void Awake()
    {
        itsTransform = base.transform;
        itsAudio = base.GetComponent<AudioSource>();
        itsPhase = 0;
        itsSpeedW = Vector3.zero;
        itsSpeedR = 0;
        // Built once; with three pages it is " / 3", which SetHelpString appends to the page
        // number.
        itsPageLengthString = " / " + itsHelpText.Length.ToString();
    }

    public virtual IEnumerator Start()
    {
        // Unity's bool operator treats a destroyed object as false, so a cached object that was
        // destroyed is looked up again.
        if (!itsGamePlayer)
        {
            itsGamePlayer = GameObject.FindWithTag("Player");
        }
        if (!itsUnderGroundPlane)
        {
            itsUnderGroundPlane = GameObject.Find("UnderGroundPlane");
        }
        itsPlayerTransform = itsGamePlayer.transform;
        itsPlayerController = (GamePlayerController) itsGamePlayer.GetComponent(typeof(GamePlayerController));
        // SetSleepLevel(0) in phase 10 undoes this.
        itsPlayerController.SetSleepLevel(1);
        itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
        // Starts exactly on the main camera's pose, so the view does not jump when this camera is
        // enabled.
        itsTransform.position = Camera.main.transform.position;
        itsTransform.rotation = Camera.main.transform.rotation;
        this.GetComponent<Camera>().enabled = true;
        // The listener swap and GameOpen(false) wait one frame; the page text and phase 1 wait one
        // more.
        yield return null;
        ((AudioListener) Camera.main.GetComponent(typeof(AudioListener))).enabled = false;
        ((AudioListener) this.GetComponent(typeof(AudioListener))).enabled = true;
        GameObject.FindWithTag("Monolith").SendMessage("GameOpen", false, SendMessageOptions.DontRequireReceiver);
        yield return null;
        SetHelpString();
        itsPhase = 1;
    }

    public virtual void Update()
    {
        Vector3 thePosition;

        thePosition = itsTransform.position;
        switch (itsPhase)
        {
            case 0:

                break;

            case 1:
                // Steers toward x 0, z -100 facing world forward, with speeds proportional to the
                // error. For example, x = 2 gives an x speed of -5.9. A 30° heading error gives
                // 91°/s, turning against the sign of forward.x.
                if (1 < Vector3.Angle(itsTransform.forward, Vector3.forward) || 0.1f < Mathf.Abs(thePosition.x) || 0.1f < Mathf.Abs(100 + thePosition.z))
                {
                    itsSpeedW = new Vector3(thePosition.x * -3 + 0.1f, 0, (100 + thePosition.z) * -3 + 0.1f);
                    itsSpeedR = (Vector3.Angle(itsTransform.forward, Vector3.forward) * 3 + 1) * -Mathf.Sign(itsTransform.forward.x);
                }
                else
                {
                    // Within 1° and 0.1 units the pose is snapped exactly, the underground plane
                    // is shown and the camera sinks at 1.8 units/s.
                    itsUnderGroundPlane.GetComponent<Renderer>().enabled = true;
                    itsTransform.position = new Vector3(0, thePosition.y, -100);
                    itsTransform.eulerAngles = Vector3.zero;
                    itsSpeedW = Vector3.up * -1.8f;
                    itsSpeedR = 0;
                    itsPhase = 2;
                }
                break;
            case 2:
                // Once below -0.3 the player is turned to face backward, and the panel starts 600
                // GUI units below its resting place.
                if (thePosition.y < -0.3f)
                {
                    itsPlayerTransform.eulerAngles = new Vector3(0, 180, 0);
                    itsSpeedW = Vector3.zero;
                    itsHelpPosY = 600;
                    itsPhase = 3;
                }
                break;
            case 3:
                // At 900 units/s the 600-unit slide takes about 0.67 s; it is clamped to 0 before
                // interaction starts.
                itsHelpPosY -= 900 * Time.deltaTime;
                if (!(itsHelpPosY >= 0))
                {
                    itsAudio.PlayOneShot(itsClickSoundClip, itsClickSoundVolume);
                    itsHelpPosY = 0;
                    itsPhase = 4;
                }
                break;
            // Phase 5 is set by the close button in OnGUI; it lasts one frame, then phase 6 slides
            // the panel down until it passes 600.
            case 5:
                itsPhase = 6;
                break;
            case 6:
                itsHelpPosY += 900 * Time.deltaTime;
                if (!(600 >= itsHelpPosY))
                {
                    itsPhase = 7;
                }
                break;
            case 7:
                // The player is reset to x 0, z -100 facing forward while the camera starts rising
                // at 1.8 units/s.
                itsPlayerTransform.position = new Vector3(0, 1.23f, -100);
                itsPlayerTransform.eulerAngles = Vector3.zero;
                itsSpeedW = Vector3.up * 1.8f;
                itsPhase = 8;
                break;
            case 8:
                // Rises until it is more than 0.01 above the main camera, then hides the
                // underground plane.
                if (!(Camera.main.transform.position.y + 0.01f >= thePosition.y))
                {
                    itsUnderGroundPlane.GetComponent<Renderer>().enabled = false;
                    itsPhase = 9;
                }
                break;
            case 9:
                // Above the main camera, the upward speed drops by 9.8 units/s² until the camera
                // falls back, then it snaps onto the main camera; this gives a small overshoot and
                // settle.
                if (!(Camera.main.transform.position.y + 0.01f >= thePosition.y))
                {
                    itsSpeedW -= Vector3.up * 9.8f * Time.deltaTime;
                }
                else
                {
                    itsSpeedW = Vector3.zero;
                    itsTransform.position = Camera.main.transform.position;
                    itsUnderGroundPlane.GetComponent<Renderer>().enabled = false;
                    itsPhase = 10;
                }
                break;
            case 10:
                ((AudioListener) this.GetComponent(typeof(AudioListener))).enabled = false;
                ((AudioListener) Camera.main.GetComponent(typeof(AudioListener))).enabled = true;
                itsAudio.PlayOneShot(itsLandingSoundClip, itsLandingSoundVolume);
                itsPlayerController.SetSleepLevel(0);
                GameObject.FindWithTag("Monolith").SendMessage("GameOpen", true, SendMessageOptions.DontRequireReceiver);
                this.GetComponent<Camera>().enabled = false;
                // Destruction is delayed 0.1 s; phase 11 matches no case, so later frames only
                // apply the zero speeds.
                Object.Destroy(this.gameObject, 0.1f);
                itsPhase = 11;
                break;
        }

        itsTransform.Translate(itsSpeedW * Time.deltaTime, Space.World);
        itsTransform.Rotate(Vector3.up * itsSpeedR * Time.deltaTime, Space.World);

        // During steering the player's rotation copies the camera's so both turn together.
        if (itsPhase == 1)
        {
            itsPlayerTransform.eulerAngles = itsTransform.eulerAngles;
        }
    }

    public virtual void OnGUI()
    {
        // Phase 4 draws live buttons; phases 3, 5 and 6 draw the same layout as images inside a
        // group shifted by itsHelpPosY, so nothing can be clicked while the panel moves.
        switch (this.itsPhase)
        {
            case 4:
                useGUILayout = false;
                GUI.matrix = itsGuiMatrix;
                GUI.Label(new Rect(10, 10, 780, 540), itsHelpString, itsHelpStyle);
                GUI.Label(new Rect(110, 550, 86, 32), "page:", itsPageLtStyle);
                GUI.Label(new Rect(110, 550, 86, 32), itsPageString, itsPageRtStyle);
                if (GUI.Button(new Rect(384, 550, 32, 32), string.Empty, itsNavButtonStyle[2]))
                {
                    itsPhase = 5;
                }
                // First and previous work only past page 0; otherwise disabled images take their
                // places.
                if (0 < itsHelpPage)
                {
                    if (GUI.Button(new Rect(344, 550, 32, 32), string.Empty, itsNavButtonStyle[1]))
                    {
                        itsAudio.PlayOneShot(itsClickSoundClip, itsClickSoundVolume);
                        itsHelpPage--;
                        SetHelpString();
                    }
                    if (GUI.Button(new Rect(304, 550, 32, 32), string.Empty, itsNavButtonStyle[0]))
                    {
                        itsAudio.PlayOneShot(itsClickSoundClip, itsClickSoundVolume);
                        itsHelpPage = 0;
                        SetHelpString();
                    }
                }
                else
                {
                    GUI.DrawTexture(new Rect(344, 550, 32, 32), itsDisableButtonPicture[1]);
                    GUI.DrawTexture(new Rect(304, 550, 32, 32), itsDisableButtonPicture[0]);
                }
                // Next and last work only before the final page; with one page, both sides show
                // disabled images.
                if (itsHelpPage < itsHelpText.Length - 1)
                {
                    if (GUI.Button(new Rect(424, 550, 32, 32), string.Empty, itsNavButtonStyle[3]))
                    {
                        itsAudio.PlayOneShot(itsClickSoundClip, itsClickSoundVolume);
                        itsHelpPage++;
                        SetHelpString();
                    }
                    if (GUI.Button(new Rect(464, 550, 32, 32), string.Empty, itsNavButtonStyle[4]))
                    {
                        itsAudio.PlayOneShot(itsClickSoundClip, itsClickSoundVolume);
                        itsHelpPage = itsHelpText.Length - 1;
                        SetHelpString();
                    }
                }
                else
                {
                    GUI.DrawTexture(new Rect(424, 550, 32, 32), itsDisableButtonPicture[3]);
                    GUI.DrawTexture(new Rect(464, 550, 32, 32), itsDisableButtonPicture[4]);
                }
                break;

            case 3:
            case 5:
            case 6:
                useGUILayout = false;
                GUI.matrix = itsGuiMatrix;
                GUI.BeginGroup(new Rect(0, itsHelpPosY, 800, 600), string.Empty);
                GUI.Label(new Rect(10, 10, 780, 540), itsHelpString, itsHelpStyle);
                GUI.Label(new Rect(110, 550, 86, 32), "page:", itsPageLtStyle);
                GUI.Label(new Rect(110, 550, 86, 32), itsPageString, itsPageRtStyle);
                GUI.DrawTexture(new Rect(384, 550, 32, 32), itsDisableButtonPicture[2]);
                GUI.DrawTexture(new Rect(344, 550, 32, 32), itsDisableButtonPicture[1]);
                GUI.DrawTexture(new Rect(304, 550, 32, 32), itsDisableButtonPicture[0]);
                GUI.DrawTexture(new Rect(424, 550, 32, 32), itsDisableButtonPicture[3]);
                GUI.DrawTexture(new Rect(464, 550, 32, 32), itsDisableButtonPicture[4]);
                GUI.EndGroup();
                break;
        }
    }

    /// <summary>
    /// Sets the help string.
    /// </summary>
    private void SetHelpString()
    {
        // Caches the text and label so OnGUI does not rebuild them each frame; page index 1 of
        // three gives "2 / 3". itsHelpPage must lie within itsHelpText.
        itsHelpString = itsHelpText[itsHelpPage].text;
        itsPageString = (itsHelpPage + 1).ToString() + itsPageLengthString;
    }

    /// <summary>
    /// Takes effect on the next OnGUI call, since every draw branch assigns GUI.matrix from this
    /// field.
    /// </summary>
    public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
    {
        itsGuiMatrix = theGuiMatrix;
    }
}
