/*
 * Moves an on-screen cursor with the first gamepad's left stick and shares it through the static
 * pos, show and click fields. While show is set and play has not started, Update moves, clamps and
 * clicks, and OnGUI draws the texture at pos.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIMouse : MonoBehaviour
{
    public Texture2D cursor;

    [NonSerialized]
    public static Vector2 pos;

    [NonSerialized]
    public static bool show;

    [NonSerialized]
    public static bool click;

    private float x;

    private float y;

    private bool prevclick;

    public virtual void Start()
    {
        pos.x = Screen.width * 0.5f;
        pos.y = Screen.height * 0.5f;
        x = pos.x;
        y = pos.y;
        show = false;
        click = false;
        prevclick = false;
    }

    public virtual void Update()
    {
        if (show)
        {
            if (!GUISettingss.isPlayStarted)
            {
                // Stick values within 0.3 of zero are a dead zone; a full deflection moves 200
                // pixels per second.
                if (InputManager.GetAxis("LX", 1) > 0.3f || !(InputManager.GetAxis("LX", 1) >= -0.3f))
                {
                    x = pos.x + InputManager.GetAxis("LX", 1) * 200 * Time.deltaTime;
                }

                if (InputManager.GetAxis("LY", 1) > 0.3f || !(InputManager.GetAxis("LY", 1) >= -0.3f))
                {
                    y = pos.y + InputManager.GetAxis("LY", 1) * 200 * Time.deltaTime;
                }

                x = Mathf.Clamp(x, 0, Screen.width - cursor.width);
                // y runs from cursor.height to Screen.height, so the drawn top edge, Screen.height
                // - y, stays between 0 and Screen.height - cursor.height.
                y = Mathf.Clamp(y, 0 + cursor.height, Screen.height);
                pos = new Vector2(x, y);
                if (InputManager.GetButton("A", 1))
                {
                    click = true;
                }
                else
                {
                    click = false;
                }

                // Releasing A with pos.y below 84 hides the cursor, because prevclick still holds
                // the last frame's press.
                if (prevclick && !click && !(pos.y >= 84))
                {
                    show = false;
                }

                if (Input.GetKeyDown("down") || InputManager.GetButton("DPD", 1))
                {
                    show = false;
                }

                prevclick = click;
            }
        }
    }

    public virtual void OnGUI()
    {
        if (show && !GUISettingss.isPlayStarted)
        {
            GUI.DrawTexture(new Rect(pos.x, Screen.height - pos.y, cursor.width, cursor.height), cursor);
        }
    }

    public virtual void Main()
    {
    }
}
