/*
 * Steps through tutorial pages using the activate and deactivate cycle inherited from Dialog.
 * OnStart schedules the first page after its preDelay. Once a page is active, it either
 * deactivates after its delay, or after that delay starts listening for its key, which Update
 * polls each frame. OnDeactivated cancels pending invokes, advances the index, and schedules the
 * next page until the array runs out. OnDraw lays out the current page's picture, text and
 * character portrait, and a static instance is tracked through enable and disable.
 */
using UnityEngine;

public class Tutorial : Dialog
{
    public enum WaitType
    {
        Delay,
        KeypressAfterDelay,
    }

    [System.Serializable]
    public class Page
    {
        public Texture texture;
        public string text;
        public WaitType waitType;
        public float delay;
        public float preDelay;
        public string key;
    }

    static Tutorial s_Instance;
    /// <summary>
    /// Uses the instance that registered in OnEnable, and otherwise searches the scene; if none is
    /// found, it logs an error and returns null.
    /// </summary>
    public static Tutorial instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Tutorial)) as Tutorial;
                if (s_Instance == null)
                    Debug.Log("Error: There needs to be exactly one Tutorial in the scene.");
            }
            return s_Instance;
        }
    }
    void OnDisable()
    {
        s_Instance = null;
    }
    void OnEnable()
    {
        s_Instance = this;
    }

    string waitForKey;
    public Page[] pages;
    int index = 0;

    protected override void OnStart()
    {
        activateDuration = 0.25f;
        deactivateDuration = 0.25f;
        index = 0;
        // Requires at least one page, since pages[0] is read before anything is shown.
        Invoke("Activate", pages[index].preDelay);
    }

    protected override void OnActivated()
    {
        switch (pages[index].waitType)
        {
            case WaitType.Delay:
                Invoke("Deactivate", pages[index].delay);
                break;
            case WaitType.KeypressAfterDelay:
                Invoke("SetWaitForKey", pages[index].delay);
                break;
        }
    }

    /// <summary>
    /// Called by name after the page's delay; until then waitForKey is null and Update ignores key
    /// presses.
    /// </summary>
    protected void SetWaitForKey()
    {
        waitForKey = pages[index].key;
    }

    public void Update()
    {
        if (waitForKey != null && Input.GetKeyDown(waitForKey))
        {
            Deactivate();
            // Cleared after deactivating so the same key press cannot act on the page again.
            waitForKey = null;
        }
    }

    protected override void OnDeactivated()
    {
        // Drops any Deactivate or SetWaitForKey still pending from the finished page so it cannot
        // fire during the next one.
        CancelInvoke();
        ++index;
        if (index < pages.Length)
            Invoke("Activate", pages[index].preDelay);
    }

    // Just tweaking styles, so don't worry about code
    Rect groupRect;
    Rect tutorialBox;
    Rect characterRect;
    public Texture daffy;
    public Texture marvin;
    Rect textBox;
    Rect pictureBox;
    Rect pictureSize;
    float spacing;
    protected override void OnDraw()
    {
        Screenx.ScaleGUIToHeight();
        Page p = pages[index];

        pictureSize = pictureBox;

        float aspect = 1;
        if (p.texture)
        {
            aspect = (float)p.texture.width / p.texture.height;
        }
        // Fits the picture inside pictureBox while keeping its aspect: in a 200x100 box, a square
        // texture (aspect 1 < 2) gets height 100 and width 100, then is centered with a 50 offset
        // in x.
        if (aspect >= (pictureBox.width / pictureBox.height))
        {
            pictureSize.height = pictureBox.width / aspect;
            pictureSize.width = pictureBox.width;
        }
        else
        {
            pictureSize.width = pictureBox.height * aspect;
            pictureSize.height = pictureBox.height;
        }

        pictureSize.x = pictureBox.x + (pictureBox.width-pictureSize.width)/2;
        pictureSize.y = pictureBox.y + (pictureBox.height-pictureSize.height)/2;
        Rect tr = textBox;

        Rect thisGroupRect = groupRect;
        thisGroupRect.x = Screenx.CenterOrientation(groupRect);

        GUI.BeginGroup(thisGroupRect, "");
        GUI.BeginGroup(tutorialBox,"", "box");

        if (p.texture != null)
        {
            GUI.DrawTexture(pictureSize, p.texture);

            // With a picture, the text area starts right of pictureBox plus spacing and is
            // narrowed by the same amount.
            tr.width = textBox.width - pictureBox.width - spacing;
            tr.x = textBox.x + pictureBox.width + spacing;
        }
        if (p.text != null && p.text != "")
            GUI.Label(tr, p.text, "tutorialtext");
        GUI.EndGroup();


        GUI.DrawTexture(characterRect, (Globals.character == Globals.CharacterModel.Marvin) ? marvin : daffy);
        GUI.EndGroup();
    }
}
