/*
 * Runs the journal-style level select by turning FingerGestures swipes, taps, drags and pinches
 * into page turns, camera zoom and button presses on a CustomMegaBook. FlipToPage is the only
 * place that changes pageType. It hides every page-specific control, waits for the book to reach
 * the mapped page, then turns on the controls for the new page. PageLeft, PageRight, the contents
 * button and the cover tap check flippingPages so that flips do not overlap. The chosen mission
 * and mode are written to PlayerPrefs before LoadGame opens the GameMode scene. Start subscribes
 * the gesture handlers, and BackToMenu and LoadGame remove them before leaving.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectScene : MonoBehaviour {

    /// <summary>
    /// Names the journal spread that is showing; OnTap, PageLeft and PageRight each branch on the
    /// current value held in pageType.
    /// </summary>
    public enum JournalState
    {
        Cover,
        FirstPage,
        TableOfContents,
        MissionPage,
        CluesPage,
        ARDigitalPage,
        InstructionPage,
        SummaryPage
    }

    /// <summary>
    /// PageRight stops on a mission page with this index, so mission pages run from 0 to this value
    /// and map to book pages 3 up to lastMissionPage + 3.
    /// </summary>
    public int lastMissionPage = 6;
    public GameObject sceneLights;
    public CustomMegaBook sceneJournal;
    public GameObject startMissionButton;
    public GameObject startCluesButton;
    public GameObject startDigitalButton;
    public GameObject startARButton;
    public GameObject zoomPhotoButton;
    public GameObject zoomTextButton;
    public GameObject playWhiteNoiseButton;
    public GameObject startGameFinalButton;
    public GameObject openBookButton;
    public GameObject tableOfContents;
    public GameObject tutorial_Digital;
    public GameObject tutorial_AR;
    public GameObject unlockDigitalPrompt;
    public GameObject digitalModeLock;
    public string[] missionLoadingTexts;
    public GameObject[] missionLoadingPhotos;
    public GameObject zoomPhotoHolder;
    public GameObject[] zoomPhotos;
    public GameObject zoomTextHolder;
    public UIDraggablePanel zoomTextDragPanel;
    public GameObject[] zoomTextBoxes;
    public GameObject introScreen;
    public GameObject mainMenuScreen;
    public Camera sceneCam;
    public Transform cameraPosDesk;
    public Transform cameraPosJournal;
    public GameObject HUD;
    public GameObject quitPrompt;
    public GameObject monologuePanel;
    public UILabel loadingText;
    public UISlider loadingBar;
    public GameObject[] fadeInObjects;
    public AudioClip lightClickSound;
    public AudioClip[] pageFlip;
    public AudioClip starStampSound;
    public GameObject starHolder;
    public GameObject[] ratingStars;

    /// <summary>
    /// Set by FlipToPage for mission pages only; it indexes zoomPhotos, zoomTextBoxes and the
    /// rating key, so those arrays need an entry for each mission page.
    /// </summary>
    public int currentMissionPage;
    /// <summary>
    /// Assigned only after a flip completes, so during a flip it still names the previous page.
    /// </summary>
    private JournalState pageType = JournalState.Cover;
    public GameObject tableOfContentsButton;
    /// <summary>
    /// Read from PlayerPrefs "NextJournalMission"; a positive value makes Start open the journal
    /// straight to that mission.
    /// </summary>
    private int nextMission;
    /// <summary>
    /// True while StartFlipToMission runs, blocking both swipes and taps until the scripted flips
    /// finish.
    /// </summary>
    private bool cancelSwipe = false;
    /// <summary>
    /// While any of these objects is active, swipes and pinches are ignored.
    /// </summary>
    public GameObject[] blockSwipePinchMenus;

    /// <summary>
    /// Hides the lights, journal, HUD and every page control except the cover's open button, then
    /// hooks the static FingerGestures events.
    /// </summary>
    void Start()
    {
        sceneLights.SetActive(false);
        sceneJournal.gameObject.SetActive(false);
        HUD.SetActive(false);
        startMissionButton.SetActive(false);
        startCluesButton.SetActive(false);
        startDigitalButton.SetActive(false);
        startARButton.SetActive(false);
        startGameFinalButton.SetActive(false);
        openBookButton.SetActive(true);
        tableOfContents.SetActive(false);
        tutorial_Digital.SetActive(false);
        tutorial_AR.SetActive(false);
        playWhiteNoiseButton.SetActive(false);
        zoomPhotoHolder.SetActive(false);
        zoomPhotoButton.SetActive(false);
        zoomTextButton.SetActive(false);
        digitalModeLock.SetActive(false);

        FingerGestures.OnSwipe += OnSwipe;
        FingerGestures.OnTap += OnTap;
        FingerGestures.OnDragMove += OnDrag;
        FingerGestures.OnPinchMove += OnPinch;

        // ResetCameraCoroutine moves the camera back to this journal position on every flip,
        // including a flip to the cover.
        cameraStartingPos = cameraPosJournal.position;
        nextMission = PlayerPrefs.GetInt("NextJournalMission", 0);
        // Zero means no mission is queued, so the scene waits on the cover for a tap.
        if (nextMission > 0)
        {
            Debug.Log(nextMission);
            StartCoroutine("StartFlipToMission");
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Runs when a mission was queued: lights on, camera to the journal, first page, then the
    /// mission page. Example: stored 3 leads to book page 1, a one-second pause, then book page 6.
    /// </summary>
    IEnumerator StartFlipToMission()
    {
        cancelSwipe = true;
        mainMenuScreen.SetActive(false);
        introScreen.SetActive(false);
        LightsOn();

        yield return new WaitForSeconds(1f);
        iTween.MoveTo(sceneCam.gameObject, cameraPosJournal.position, 2f);
        // Yielding on the nested coroutine waits for the whole flip before the next pause.
        yield return StartCoroutine(FlipToPage(JournalState.FirstPage, 0));

        yield return new WaitForSeconds(1f);
        // Stored values above 9 fall back to mission 0.
        if (nextMission > 9)
        {
            nextMission = 0;
        }
        yield return StartCoroutine(FlipToPage(JournalState.MissionPage, nextMission));
        // The key is cleared only after the mission page is reached, so the next load of this
        // scene starts on the cover.
        PlayerPrefs.SetInt("NextJournalMission", 0);
        PlayerPrefs.Save();
        cancelSwipe = false;
    }

    /// <summary>
    /// Swipes are ignored while zoomed in (field of view below 60), while zoomed text is open,
    /// during the scripted flip, or while a blocking menu is active.
    /// </summary>
    private void OnSwipe(Vector2 _fingerPos, FingerGestures.SwipeDirection _direction, float _velocity)
    {
        if (sceneCam.fieldOfView < 60)
        {
            return;
        }
        if (zoomTextHolder.activeSelf)
        {
            return;
        }
        if (cancelSwipe)
        {
            return;
        }
        foreach (GameObject g in blockSwipePinchMenus)
        {
            if (g.activeSelf)
            {
                Debug.LogWarning("SWIPE" + g.name);
                return;
            }
        }
        // Swiping left turns forward, swiping right turns back.
        if (_direction == FingerGestures.SwipeDirection.Left)
        {
            PageRight();
        }
        else if (_direction == FingerGestures.SwipeDirection.Right)
        {
            PageLeft();
        }
    }

    void OnTap(Vector2 _fingerPos)
    {

        // A ray from the NGUI camera hitting any collider means the tap landed on UI, so it is
        // left to NGUI; with no UI camera the tap is dropped too.
        if (UICamera.mainCamera == null || Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(_fingerPos), float.PositiveInfinity))
        {
            return;
        }

        if (cancelSwipe)
        {
            return;
        }
        // While the lights are out, the first tap only switches them on.
        if (lightsOut)
        {
            LightsOn();
            return;
        }
        // A tap anywhere closes a zoomed photo and does nothing else.
        if (photoIsZoomed)
        {
            photoIsZoomed = false;
            zoomPhotoHolder.SetActive(false);
            return;
        }

        if (zoomTextHolder.activeSelf)
        {
            return;
        }

        if (pageType == JournalState.Cover)
        {
            RaycastHit hit;
            if (Physics.Raycast(sceneCam.ScreenPointToRay(_fingerPos), out hit))
            {
                if (hit.collider.gameObject == openBookButton)
                {
                    // The flip is skipped if one is running, but the camera still moves to the
                    // journal.
                    if (!flippingPages)
                    {
                        StartCoroutine(FlipToPage(JournalState.FirstPage, 0));
                    }
                    iTween.MoveTo(sceneCam.gameObject, cameraPosJournal.position, 2f);
                }
            }
        }
        else if (pageType == JournalState.MissionPage)
        {
            RaycastHit hit;
            if (Physics.Raycast(sceneCam.ScreenPointToRay(_fingerPos), out hit))
            {
                if (hit.collider.gameObject == startCluesButton)
                {
                    StartClues(currentMissionPage);
                }
                else if (hit.collider.gameObject == zoomPhotoButton)
                {
                    zoomPhotoHolder.SetActive(true);
                    foreach (GameObject g in zoomPhotos)
                    {
                        g.SetActive(false);
                    }
                    // Only the photo for the current mission stays visible.
                    zoomPhotos[currentMissionPage].SetActive(true);
                    photoIsZoomed = true;
                }
                else if (hit.collider.gameObject == zoomTextButton)
                {
                    zoomTextHolder.SetActive(true);
                    zoomTextDragPanel.ResetPosition();
                    foreach (GameObject g in zoomTextBoxes)
                    {
                        g.SetActive(false);
                    }
                    zoomTextBoxes[currentMissionPage].SetActive(true);
                    zoomTextDragPanel.ResetPosition();
                }
            }
        }
        else if (pageType == JournalState.CluesPage)
        {
            RaycastHit hit;
            if (Physics.Raycast(sceneCam.ScreenPointToRay(_fingerPos), out hit))
            {
                if (hit.collider.gameObject == startMissionButton)
                {
                    StartMission(currentMissionPage);
                }
            }
        }
        else if (pageType == JournalState.ARDigitalPage)
        {
            RaycastHit hit;
            if (Physics.Raycast(sceneCam.ScreenPointToRay(_fingerPos), out hit))
            {
                // The lock is shown over the mode buttons only when full mode is not unlocked;
                // tapping it opens the unlock prompt.
                if (hit.collider.gameObject == digitalModeLock)
                {
                    unlockDigitalPrompt.SetActive(true);
                }
                else if (hit.collider.gameObject == startDigitalButton)
                {
                    // 1 selects digital and 0 selects AR; the same number picks book page 24 or 25
                    // and is saved as "StartDigitalMode" in LoadGame.
                    startDigitalMode = 1;
                    StartCoroutine(FlipToPage(JournalState.InstructionPage, 1));
                }
                else if (hit.collider.gameObject == startARButton)
                {
                    startDigitalMode = 0;
                    StartCoroutine(FlipToPage(JournalState.InstructionPage, 0));
                }
            }
        }
        else if (pageType == JournalState.InstructionPage)
        {
            RaycastHit hit;
            if (Physics.Raycast(sceneCam.ScreenPointToRay(_fingerPos), out hit))
            {
                if (hit.collider.gameObject == startGameFinalButton)
                {
                    StartCoroutine("LoadGame");
                }
            }
        }

        // After the page-specific handling, any collider hit also receives OnClick, even when a
        // branch above already acted on the same tap.
        RaycastHit rayhit;
        if (Physics.Raycast(sceneCam.ScreenPointToRay(_fingerPos), out rayhit))
        {
            rayhit.collider.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }

    private void LightsOn()
    {
        NGUITools.PlaySound(lightClickSound);
        sceneLights.SetActive(true);
        sceneJournal.gameObject.SetActive(true);
        HUD.SetActive(true);
        // Clearing this stops OnTap from treating later taps as the light-switch tap.
        lightsOut = false;
    }
    /// <summary>
    /// Hides the contents button at once; FlipToPage shows it again only when it lands on a page
    /// past the table of contents.
    /// </summary>
    private void TabletOfContents()
    {
        if (!flippingPages)
        {
            tableOfContentsButton.SetActive(false);
            StartCoroutine(FlipToPage(JournalState.TableOfContents, 0));
        }
    }
    private void BackButton()
    {
        PageLeft();
    }

    private void NextButton()
    {
        PageRight();
    }

    /// <summary>
    /// Steps back one spread; nothing happens while a flip or the quit prompt holds flippingPages.
    /// </summary>
    private void PageLeft()
    {
        if (!flippingPages)
        {
            // Checked before the general mission branch so that mission 0 returns to the contents
            // instead of asking for mission -1.
            if (currentMissionPage == 0 && pageType == JournalState.MissionPage)
            {
                StartCoroutine(FlipToPage(JournalState.TableOfContents, 0));
            }
            else if (pageType == JournalState.TableOfContents)
            {
                StartCoroutine(FlipToPage(JournalState.FirstPage, 0));
            }
            else if (pageType == JournalState.FirstPage)
            {
                // Closing to the cover also pulls the camera back to the desk view.
                StartCoroutine(FlipToPage(JournalState.Cover, 0));
                iTween.MoveTo(sceneCam.gameObject, cameraPosDesk.position, 2f);


            }
            else if (pageType == JournalState.Cover)
            {
                // Going back from the cover asks whether to quit to the main menu.
                StartCoroutine(QuitToMenu());
            }

            else if (pageType == JournalState.MissionPage)
            {
                StartCoroutine(FlipToPage(JournalState.MissionPage, currentMissionPage - 1));
            }
            else if (pageType == JournalState.CluesPage)
            {
                // missionToStart was set by StartClues, so this returns to the mission whose clues
                // were open.
                StartCoroutine(FlipToPage(JournalState.MissionPage, missionToStart));
            }
            else if (pageType == JournalState.ARDigitalPage)
            {
                StartCoroutine(FlipToPage(JournalState.CluesPage, missionToStart));
            }
            else if (pageType == JournalState.InstructionPage)
            {
                StartCoroutine(FlipToPage(JournalState.ARDigitalPage, 0));
            }
        }
    }

    /// <summary>
    /// Steps forward one spread under the same flippingPages guard as PageLeft.
    /// </summary>
    private void PageRight()
    {
        if (!flippingPages)
        {
            // The empty branch keeps the last mission page from advancing; it must come before the
            // general mission branch.
            if (currentMissionPage == lastMissionPage && pageType == JournalState.MissionPage)
            {

            }
            else if (pageType == JournalState.FirstPage)
            {
                StartCoroutine(FlipToPage(JournalState.TableOfContents, 0));
            }
            else if (pageType == JournalState.TableOfContents)
            {
                StartCoroutine(FlipToPage(JournalState.MissionPage, 0));
            }
            else if (pageType == JournalState.Cover)
            {
                StartCoroutine(FlipToPage(JournalState.FirstPage, 0));
                iTween.MoveTo(sceneCam.gameObject, cameraPosJournal.position, 2f);
            }
            else if (pageType == JournalState.MissionPage)
            {
                StartCoroutine(FlipToPage(JournalState.MissionPage, currentMissionPage + 1));
            }
            else if (pageType == JournalState.CluesPage)
            {
                StartCoroutine(FlipToPage(JournalState.ARDigitalPage, 0));
            }
            else if (pageType == JournalState.ARDigitalPage)
            {
            }
            else if (pageType == JournalState.InstructionPage)
            {
                // Swiping forward on the instructions starts the game, the same as the final start
                // button.
                StartCoroutine("LoadGame");
            }
        }
    }

    /// <summary>
    /// Records the mission for LoadGame; the index is passed on, but the AR/digital page always
    /// opens book page 23.
    /// </summary>
    private void StartMission(int _missionIndex)
    {
        missionToStart = _missionIndex;
        StartCoroutine(FlipToPage(JournalState.ARDigitalPage, _missionIndex));
    }

    /// <summary>
    /// Records the mission so back navigation from the clues and mode pages returns to it.
    /// </summary>
    private void StartClues(int _missionIndex)
    {
        missionToStart = _missionIndex;
        StartCoroutine(FlipToPage(JournalState.CluesPage, _missionIndex));
    }

    private void StartARInstructions()
    {
        StartCoroutine(FlipToPage(JournalState.InstructionPage, 0));
    }

    /// <summary>
    /// Reads "Mission{n}Rating" for the current mission page, for example "Mission2Rating". The
    /// star holder is shown even for a zero rating. Otherwise, all stars are shrunk and the first
    /// missionRating of them grow to full size over 0.5 s: a rating of 2 grows stars 0 and 1.
    /// </summary>
    IEnumerator SetRating()
    {
        int missionRating = PlayerPrefs.GetInt("Mission" + currentMissionPage + "Rating", 0);
        starHolder.SetActive(true);
        if (missionRating < 1)
        {
            yield break;
        }

        foreach (GameObject go in ratingStars)
        {
            iTween.Stop(go);
            go.transform.localScale = Vector3.one * 0.001f;
        }

        // The stamp sound is skipped when a flip has set stopRating.
        if (!stopRating)
        {
            NGUITools.PlaySound(starStampSound);
        }

        for (int i = 0; i < missionRating; i++)
        {
            iTween.ScaleTo(ratingStars[i], iTween.Hash("scale", Vector3.one, "time", 0.5f, "isLocal", true));
        }

        yield return new WaitForSeconds(0.5f);

        // Snaps the grown stars to full size in case their tweens were stopped early.
        for (int i = 0; i < missionRating; i++)
        {
            ratingStars[i].transform.localScale = Vector3.one;
        }
    }

    void PromptQuitToMenu()
    {
        StartCoroutine("QuitToMenu");
    }

    /// <summary>
    /// Sets flippingPages so page turns stay blocked while the prompt is open, scales the prompt
    /// in, and polls each frame until YesQuit or NoQuit sets a flag.
    /// </summary>
    IEnumerator QuitToMenu()
    {
        flippingPages = true;

        quitPrompt.transform.localScale = Vector3.one * 0.001f;
        quitPrompt.SetActive(true);
        iTween.Stop(quitPrompt);
        iTween.ScaleTo(quitPrompt, iTween.Hash("scale", Vector3.one, "time", 0.5f, "isLocal", true));
        while (yesQuit == false && noQuit == false)
        {
            yield return null;
        }

        if (yesQuit)
        {
            // Yes unhooks the gestures and loads the "mainQ" scene.
            BackToMenu();
        }
        else if (noQuit)
        {
            // Both flags are cleared so a later prompt waits for a new answer.
            noQuit = yesQuit = false;
            iTween.Stop(quitPrompt);
            iTween.ScaleTo(quitPrompt, iTween.Hash("scale", Vector3.one * 0.001f, "time", 0.5f, "isLocal", true));

            yield return new WaitForSeconds(0.5f);
            quitPrompt.SetActive(false);
        }

        flippingPages = false;
    }

    void YesQuit()
    {
        yesQuit = true;
    }

    void NoQuit()
    {
        noQuit = true;
    }

    /// <summary>
    /// Set when the zoomed photo opens; the next tap clears it and hides the photo.
    /// </summary>
    private bool photoIsZoomed = false;
    #region FLIPPING
    /// <summary>
    /// The mission picked by StartClues or StartMission; LoadGame uses it for "GameMission", the
    /// loading text and the loading photo.
    /// </summary>
    private int missionToStart = 0;
    private int startDigitalMode = 0;
    /// <summary>
    /// Map from page to book index: Cover 0, FirstPage 1, TableOfContents 2, mission n to n+3,
    /// clues n to n+13, AR/digital page 23, instructions 24 or 25. Every control is hidden first
    /// and the matching ones are shown again after the book finishes flipping. keysensi is set to
    /// 25 around the longer jumps and restored to 5 afterwards.
    /// </summary>
    public IEnumerator FlipToPage(JournalState _pageType, int _pageNum)
    {
        flippingPages = true;

        startMissionButton.SetActive(false);
        startCluesButton.SetActive(false);
        startDigitalButton.SetActive(false);
        startARButton.SetActive(false);
        startGameFinalButton.SetActive(false);
        starHolder.SetActive(false);
        tableOfContents.SetActive(false);
        tutorial_Digital.SetActive(false);
        tutorial_AR.SetActive(false);
        openBookButton.SetActive(false);
        playWhiteNoiseButton.SetActive(false);
        zoomPhotoHolder.SetActive(false);
        zoomPhotoButton.SetActive(false);
        zoomTextButton.SetActive(false);
        digitalModeLock.SetActive(false);

        // Stopping by name works because SetRating is always started by name.
        StopCoroutine("SetRating");
        stopRating = true;
        // Each flip zooms back out, which also re-enables swipes.
        ResetCamera();


        foreach (GameObject go in ratingStars)
        {
            go.transform.localScale = Vector3.one * 0.001f;
        }

        if (_pageType == JournalState.FirstPage)
        {
            // Random.Range with int arguments excludes the upper bound, so any pageFlip clip can
            // be chosen.
            NGUITools.PlaySound(pageFlip[Random.Range(0, pageFlip.Length)]);
            yield return sceneJournal.StartCoroutine(sceneJournal.FlipToPage(1));
        }
        else if (_pageType == JournalState.TableOfContents)
        {
            sceneJournal.keysensi = 25f;
            yield return sceneJournal.StartCoroutine(sceneJournal.FlipToPage(2));
            tableOfContents.SetActive(true);
            sceneJournal.keysensi = 5f;
        }
        else if (_pageType == JournalState.Cover)
        {
            sceneJournal.keysensi = 25f;
            yield return sceneJournal.StartCoroutine(sceneJournal.FlipToPage(0));
            openBookButton.SetActive(true);
            sceneJournal.keysensi = 5f;
        }
        else if (_pageType == JournalState.MissionPage)
        {
            // pageType still holds the previous page here, so the value of 25 is used only when
            // coming back from a clues page, a ten-page jump.
            if (pageType == JournalState.CluesPage)
            {
                sceneJournal.keysensi = 25f;
            }
            currentMissionPage = _pageNum;
            NGUITools.PlaySound(pageFlip[Random.Range(0, pageFlip.Length)]);
            // Example: mission 2 opens book page 5.
            yield return sceneJournal.StartCoroutine(sceneJournal.FlipToPage(_pageNum + 3));
            startCluesButton.SetActive(true);
            if (pageType == JournalState.CluesPage)
            {
                sceneJournal.keysensi = 5f;
            }
            zoomPhotoButton.SetActive(true);
            zoomTextButton.SetActive(true);

            // Stops the tweens on the first three stars by index, so ratingStars needs at least
            // three entries.
            iTween.Stop(ratingStars[0]);
            iTween.Stop(ratingStars[1]);
            iTween.Stop(ratingStars[2]);
            foreach (GameObject go in ratingStars)
            {
                go.transform.localScale = Vector3.one * 0.001f;
            }

            // Cleared before restarting SetRating so the stamp sound plays for the new page.
            stopRating = false;
            StartCoroutine("SetRating");
            Debug.LogWarning(_pageNum);
        }
        else if (_pageType == JournalState.CluesPage)
        {
            NGUITools.PlaySound(pageFlip[Random.Range(0, pageFlip.Length)]);
            sceneJournal.keysensi = 25f;
            yield return sceneJournal.StartCoroutine(sceneJournal.FlipToPage(_pageNum + 13));
            // Only the clues page for mission 5 (book page 18) shows the white-noise button.
            if (_pageNum == 5)
            {
                playWhiteNoiseButton.SetActive(true);
            }
            startMissionButton.SetActive(true);
            sceneJournal.keysensi = 5f;
        }
        else if (_pageType == JournalState.ARDigitalPage)
        {
            NGUITools.PlaySound(pageFlip[Random.Range(0, pageFlip.Length)]);
            sceneJournal.keysensi = 25f;
            yield return sceneJournal.StartCoroutine(sceneJournal.FlipToPage(23));
            sceneJournal.keysensi = 5f;
            startDigitalButton.SetActive(true);
            startARButton.SetActive(true);
            if (!IAPHandler.isFullModeUnlocked)
            {
                digitalModeLock.SetActive(true);
            }
        }
        else if (_pageType == JournalState.InstructionPage)
        {
            NGUITools.PlaySound(pageFlip[Random.Range(0, pageFlip.Length)]);
            sceneJournal.keysensi = 25f;
            // AR (0) opens page 24 and digital (1) opens page 25.
            yield return sceneJournal.StartCoroutine(sceneJournal.FlipToPage(24 + _pageNum));
            if (_pageNum == 0)
            {
                tutorial_AR.SetActive(true);
            }
            else
            {
                tutorial_Digital.SetActive(true);
            }
            sceneJournal.keysensi = 5f;
            startGameFinalButton.SetActive(true);
        }

        // Input handlers keep treating the previous page as current until this point.
        pageType = _pageType;
        flippingPages = false;
        // The contents shortcut shows only on mission, clues, mode and instruction pages.
        tableOfContentsButton.SetActive(_pageType != JournalState.Cover && _pageType != JournalState.FirstPage && _pageType != JournalState.TableOfContents);
    }

    /// <summary>
    /// The FingerGestures events are static, so the handlers are removed before the scene changes.
    /// </summary>
    private void BackToMenu()
    {
        FingerGestures.OnSwipe -= OnSwipe;
        FingerGestures.OnTap -= OnTap;
        FingerGestures.OnDragMove -= OnDrag;
        FingerGestures.OnPinchMove -= OnPinch;

        NGUITools.PlaySound(lightClickSound);
        sceneLights.SetActive(false);
        sceneJournal.gameObject.SetActive(false);
        HUD.SetActive(false);
        lightsOut = true;
        Application.LoadLevel("mainQ");
    }

    /// <summary>
    /// Saves the chosen mission and mode, switches the lights off, and shows the loading text and
    /// photo for missionToStart. It fades in the listed objects for one second, then loads GameMode
    /// asynchronously.
    /// </summary>
    private IEnumerator LoadGame()
    {
        FingerGestures.OnSwipe -= OnSwipe;
        FingerGestures.OnTap -= OnTap;
        FingerGestures.OnDragMove -= OnDrag;
        FingerGestures.OnPinchMove -= OnPinch;

        PlayerPrefs.SetInt("GameMission", missionToStart);
        PlayerPrefs.SetInt("StartDigitalMode", startDigitalMode);
        PlayerPrefs.Save();
        NGUITools.PlaySound(lightClickSound);
        sceneLights.SetActive(false);
        sceneJournal.gameObject.SetActive(false);
        monologuePanel.SetActive(true);
        lightsOut = true;
        loadingText.text = missionLoadingTexts[missionToStart];
        foreach (GameObject go in missionLoadingPhotos)
        {
            go.SetActive(false);
        }
        missionLoadingPhotos[missionToStart].SetActive(true);
        foreach (GameObject go in fadeInObjects)
        {
            // Fades each object to full alpha over one second, matching the wait below.
            TweenAlpha.Begin(go, 1, 1);
        }
        yield return new WaitForSeconds(1f);

        AsyncOperation levelIsLoading = Application.LoadLevelAsync("GameMode");
        // The bar follows the load progress each frame until it reaches 1.
        while (levelIsLoading.progress < 1)
        {
            loadingBar.sliderValue = levelIsLoading.progress;
            yield return null;
        }
    }
    #endregion
    /// <summary>
    /// True while ResetCameraCoroutine runs; further resets are ignored, and so are drags and
    /// pinches.
    /// </summary>
    private bool isResetting = false;
    private void ResetCamera()
    {
        if (isResetting)
        {
            return;
        }
        StartCoroutine("ResetCameraCoroutine");
    }

    private Vector3 cameraStartingPos;
    /// <summary>
    /// Moves the camera to cameraStartingPos over 0.5 s while lerping the field of view back to 60
    /// over the same time. Example: starting at 30, after 0.25 s the view is 45.
    /// </summary>
    private IEnumerator ResetCameraCoroutine()
    {
        isResetting = true;
        iTween.MoveTo(sceneCam.gameObject, cameraStartingPos, 0.5f);
        float cachedTime = Time.time;
        float currentFOV = sceneCam.fieldOfView;
        // When the field of view is already 60 the loop is skipped and the flag clears at once.
        while (sceneCam.fieldOfView != 60f)
        {
            sceneCam.fieldOfView = Mathf.Lerp(currentFOV, 60, (Time.time - cachedTime) / 0.5f);
            // Snapping from 59.5 to exactly 60 lets the equality check end the loop.
            if (sceneCam.fieldOfView >= 59.5f)
            {
                sceneCam.fieldOfView = 60f;
            }
            yield return null;
        }
        isResetting = false;
    }

    /// <summary>
    /// Pans only when zoomed in.
    /// </summary>
    private void OnDrag(Vector2 _fingerPos, Vector2 _delta)
    {
        if (isResetting)
        {
            return;
        }
        if (sceneCam.fieldOfView == 60f)
        {
            return;
        }
        if (zoomTextHolder.activeSelf)
        {
            return;
        }
        Vector3 delta = new Vector3(-_delta.x, 0f, -_delta.y);
        // Movement is scaled by frame time and zoom level, so panning is slower when zoomed
        // further in. Example: a delta of 100 on x, field of view 30 and a 0.02 s frame moves x by
        // -0.1.
        delta *= Time.deltaTime * (sceneCam.fieldOfView / 60f) * 0.1f;
        sceneCam.transform.position += delta;

        // Keeps the camera inside x from -0.15 to 1 and z from -1 to 0.2.
        if (sceneCam.transform.position.x > 1)
        {
            sceneCam.transform.position = sceneCam.transform.position.WithX(1);
        }
        if (sceneCam.transform.position.x < -0.15f)
        {
            sceneCam.transform.position = sceneCam.transform.position.WithX(-0.15f);
        }
        if (sceneCam.transform.position.z > 0.2f)
        {
            sceneCam.transform.position = sceneCam.transform.position.WithZ(0.2f);
        }
        if (sceneCam.transform.position.z < -1)
        {
            sceneCam.transform.position = sceneCam.transform.position.WithZ(-1f);
        }
    }

    /// <summary>
    /// Zooms by changing the field of view, clamped between 30 and 60, and ignores pinches during a
    /// reset, while text is zoomed or while a blocking menu is open.
    /// </summary>
    private void OnPinch(Vector2 _finger1, Vector2 _finger2, float _delta)
    {
        if (isResetting)
        {
            return;
        }
        if (zoomTextHolder.activeSelf)
        {
            return;
        }

        foreach (GameObject g in blockSwipePinchMenus)
        {
            if (g.activeSelf)
            {
                return;
            }
        }

        // At full zoom-out the camera is also drawn toward the desk or journal anchor at 10 units
        // per second.
        if (sceneCam.fieldOfView == 60f)
        {
            if (pageType == JournalState.Cover)
            {
                sceneCam.transform.position = Vector3.MoveTowards(sceneCam.transform.position, cameraPosDesk.position, Time.deltaTime * 10);
            }
            else
            {
                sceneCam.transform.position = Vector3.MoveTowards(sceneCam.transform.position, cameraPosJournal.position, Time.deltaTime * 10);
            }
        }

        // Example: starting at 60, a delta of 500 over a 0.02 s frame gives 50.
        sceneCam.fieldOfView += -_delta * Time.deltaTime;
        if (sceneCam.fieldOfView > 60f)
        {
            sceneCam.fieldOfView = 60f;
        }
        if (sceneCam.fieldOfView < 30f)
        {
            sceneCam.fieldOfView = 30f;
        }
    }

    /// <summary>
    /// Starts true so the first tap switches the lights on, unless StartFlipToMission has already
    /// done so.
    /// </summary>
    private bool lightsOut = true;
    /// <summary>
    /// Set during flips and while the quit prompt is open; page turns are ignored while it is true.
    /// </summary>
    private bool flippingPages = false;
    private bool stopRating = false;

    /// <summary>
    /// Set by YesQuit and NoQuit and polled by QuitToMenu.
    /// </summary>
    private bool yesQuit = false;
    private bool noQuit = false;


}
