/*
 * Drives one puzzle session in a Unity scene. Awake registers the shared instance, narrows the
 * field for a side banner and loads the save state. StartPreparePuzzle then runs Prepare, which
 * lays out PuzzleGrid from the field border, builds two atlases over the mapped texture and loads
 * the picture. Texture cutting and piece creation are spread over frames in LateUpdate, with a cap
 * per frame, and reported to a progress popup that FinishPlacing closes. A new game animates every
 * piece into the scroller before StartGame runs, while a resumed game starts at once; StartGame
 * shuffles, rotates, merges groups, saves and starts the timer. finished() watches the active
 * group count to trigger ads and, at one group, a delayed finish that snaps pieces home, records
 * the best time and saves.
 */
using System;
using System.Linq;
using System.Collections;
using PuzzleGame.Game;
using UnityEngine;
using System.Collections.Generic;
using DLC;
using PuzzleGame.Game.Timer;
using PuzzleGame.Game.UI;

public class Puzzle : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake; OnDestroy clears the static events only while it still points at this
    /// instance.
    /// </summary>
    public static Puzzle sharedInstance;

    /// <summary>
    /// Raised at the end of StartGame, once pieces are grouped and locked and the timer has
    /// started; cleared in OnDestroy.
    /// </summary>
    public static System.Action OnPuzzleLoaded;
    /// <summary>
    /// Passed to each TutorialViewController that StartGame pushes.
    /// </summary>
    public static System.Action OnTutorialClosed;

    /// <summary>
    /// Per-frame caps used by LateUpdate; because its loops pre-decrement, a frame runs at most 63
    /// cutting steps and 11 placing steps.
    /// </summary>
    const int MAX_CUTS_PER_FRAME = 64;
    const int MAX_PUTS_PER_FRAME = 12;
    UIAtlas _pieceAtlas;
    /// <summary>
    /// Same texture as _pieceAtlas but with the Custom/Brightness material; left disabled and
    /// handed out through GetAtlasForFlash.
    /// </summary>
    UIAtlas _pieceAtlasForFlash;
    /// <summary>
    /// Indexed by piece id and filled one entry per IncrementalPlacing call, so entries past placed
    /// stay null until placing ends.
    /// </summary>
    private PuzzlePiece[] puzzlePieces;   
    public PuzzleStack puzzleStack;
    public UIWidget scrollMask;
    public UIPanel fieldScrollView;
    public Transform fieldBorder;
    public Transform containerField;
    public Transform containerOverlay;
    public Transform scrollerBoundsTransform;
    public UIScrollView scrollerScrollView;
    public UIGrid containerScroller;
    [HideInInspector]
    public Transform containerScrollerTransform;
    public Transform containerFilter;
    public BackgroundHint hint;
    public UIToggle BorderFilterToggle;
    /// <summary>
    /// Set true in FinishPlacing; LateUpdate stops its work and IsGamePlaying reports it.
    /// </summary>
    private bool _ready = false;
    /// <summary>
    /// The two LateUpdate phases; FinishCutting switches from the first to the second.
    /// </summary>
    private bool cutting, placing;
    /// <summary>
    /// Index of the last created piece; FinishCutting sets it to -1 so the first IncrementalPlacing
    /// call creates piece 0.
    /// </summary>
    private int placed;
    private int piecesCount;
    public bool isFinished;
    private bool started;
    [HideInInspector]
    public PiecesFilter pieceFilter;
    [HideInInspector]
    public GameViewController uiGameController;
    private ProgressViewController progress;
    /// <summary>
    /// Passed to TextureWizard both for the already-prepared check and for cutting, and returned by
    /// getOverlap.
    /// </summary>
    const float overlap = 0.5f;
    public UIWidget FieldHolder;
    public UIWidget ToolBarHolder;
    public GameObject BannerSprite;
    public UIWidget BannerBG;

    public bool IsGamePlaying
    {
        get { return _ready; }
    }

    float scaleFactor
    {
        // Ratio of camera pixel height to the UI root manual height, e.g. 1080 over 720 gives 1.5,
        // used to turn the SDK banner width into UI units.
        get { return ServiceLocator.sharedInstance.MainCamera.pixelHeight / (NGUIUIManager.GetUIRoot().manualHeight * 1.0f); }
    }

    float GetBannerSize()
    {
        // Offline, a fixed width of 90 is used, matching the static BannerSprite that
        // SetBannerFromInet shows in that case.
        if (Application.internetReachability != NetworkReachability.NotReachable)
            return AdSDK.GetWidthSideBanner() / scaleFactor;
        else
            return 90f;
    }

    /// <summary>
    /// Width reserved for the banner, zero with an active subscription; also passed to
    /// GoNextViewController in finish.
    /// </summary>
    float GetLength()
    {
        if (OpenIABStore.Instance.IsSubscribeEnable())
            return 0;

        return GetBannerSize();
    }

    void SetBanner()
    {
        if (OpenIABStore.Instance.IsSubscribeEnable())
            return;

        SetBannerFromInet();
    }

    /// <summary>
    /// Online, the SDK side banner replaces the placeholder sprite; offline, only the sprite shows.
    /// BannerBG is shown either way.
    /// </summary>
    void SetBannerFromInet()
    {
        BannerBG.gameObject.SetActive(true);
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            BannerSprite.gameObject.SetActive(false);
            AdSDK.SetSideBannerVisible(true);
        }
        else
            BannerSprite.gameObject.SetActive(true);
    }

    /// <summary>
    /// Pulls the field's right edge and both toolbar anchors left by the banner width and moves
    /// BannerBG's left edge one unit further, leaving room for the banner; skipped with a
    /// subscription.
    /// </summary>
    void PrepareField()
    {
        if (OpenIABStore.Instance.IsSubscribeEnable())
            return;

        float bannerSize = GetLength();

        FieldHolder.rightAnchor.Set(
            FieldHolder.rightAnchor.relative,
            FieldHolder.rightAnchor.absolute - bannerSize
        );

        ToolBarHolder.leftAnchor.Set(
            ToolBarHolder.leftAnchor.relative,
            ToolBarHolder.leftAnchor.absolute - bannerSize
        );
        ToolBarHolder.rightAnchor.Set(
            ToolBarHolder.rightAnchor.relative,
            ToolBarHolder.rightAnchor.absolute - bannerSize
        );

        BannerBG.leftAnchor.Set(
            BannerBG.leftAnchor.relative,
            BannerBG.leftAnchor.absolute - bannerSize - 1
        );
    }

    void Awake()
    {
        sharedInstance = this;

        Input.multiTouchEnabled = false;

        PrepareField();

		AdSDK.SendEvent ("PUZZLE_START");
		AdSDK.SendEvent("Started_Size_" + GameState.GetPiecesCount());

        // Counts puzzle starts in PlayerPrefs; finished reads this count and allows interstitial
        // ads only after more than 5 starts.
        int counter = PlayerPrefs.GetInt("startPuzzle", 0);
        counter++;
        PlayerPrefs.SetInt("startPuzzle", counter);

        // Loads the save state; a completed save is reset so the session starts over, and the seed
        // is reset before TextureWizard receives it.
        SaveGameManager.GetState();
        if (SaveGameManager.state.completed)
            SaveGameManager.Reset();
        SaveGameManager.state.ResetSeed();
        GameTimer.ResumeTimer();

        pieceFilter = containerFilter.GetComponent<PiecesFilter>();
        pieceFilter.setPuzzle(this);
        containerScrollerTransform = containerScroller.transform;
    }

    /// <summary>
    /// Entry point after Awake: shows the progress popup that LateUpdate refreshes and
    /// FinishPlacing pops, then starts Prepare.
    /// </summary>
    public void StartPreparePuzzle(GameViewController uiGameController)
    {
        this.uiGameController = uiGameController;
        progress = Engine.UI.NavigationController.pushViewPopUp(new ProgressViewController(NGUIUIManager.GetUIRoot())) as ProgressViewController;
        _ready = false;
        StartCoroutine(Prepare());
    }

    /// <summary>
    /// True if any listed piece is locked; the ids index puzzlePieces directly, so each must be
    /// below getSize().
    /// </summary>
    public bool getPiecesLockedStatus(int[] list)
    {
        for (int i =0; i < list.Length; i++)
        {
            if (puzzlePieces[list[i]].locked)
                return true;
        }
        return false;
    }

    IEnumerator Prepare()
    {
        // Waits 0.2 seconds before measuring the fieldBorder bounds.
        yield return new WaitForSeconds(0.2f);

        GameFiledSize fieldSize = GameState.getFieldSize();
        Vector3[] corners = GetCorners(fieldBorder);
        
        // The grid must be initialised here, before getSize, because the piece count is
        // PuzzleGrid.X times PuzzleGrid.Y.
        PuzzleGrid.init(corners, fieldSize.Xcount, fieldSize.Ycount, true);
        fieldBorder.GetComponent<ResizeableFieldBehaviour>().ResizeField(corners);
        piecesCount = getSize();
        
        puzzleStack = new PuzzleStack(this, piecesCount);
        puzzlePieces = new PuzzlePiece[piecesCount];

        CreateAtlas();

        // New games put the field panel at depth -1 while loading; FinishPlacing raises it to 5
        // before the piece animation.
        if (GameState.isStartedNewGame)
            fieldScrollView.depth = -1;

        string texturePath = Content.GetActivePictureSet().GetAvailablePicture(GameState.GetIndex()).TexturePath;
       
        StartCoroutine( StartTexturePreparation( texturePath ) );        
    }

    public UIAtlas GetAtlas()
    {
        return _pieceAtlas;
    }

    public UIAtlas GetAtlasForFlash()
    {
        return _pieceAtlasForFlash;
    }

    /// <summary>
    /// Both atlases take TextureWizard.mappedTexture as _MainTex; only the shader differs, and the
    /// flash atlas stays disabled.
    /// </summary>
    void CreateAtlas()
    {
        _pieceAtlasForFlash = gameObject.AddComponent<UIAtlas>();
        Material material = new Material(Shader.Find("Custom/Brightness"));
        material.SetTexture("_MainTex", TextureWizard.mappedTexture);
        _pieceAtlasForFlash.spriteMaterial = material;
        _pieceAtlasForFlash.enabled = false;

        _pieceAtlas = gameObject.AddComponent<UIAtlas>();
        Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
        mat.SetTexture("_MainTex", TextureWizard.mappedTexture);
        _pieceAtlas.spriteMaterial = mat;
    }
   
    /// <summary>
    /// Scroller cells are one preset piece size wide and 40 units taller; runs once, when piece 0
    /// has been created.
    /// </summary>
    void PrepareScroller()
    {
        containerScroller.cellWidth = PuzzleElement.presetPieceSizeWhenOnScroller;
        containerScroller.cellHeight = PuzzleElement.presetPieceSizeWhenOnScroller + 40f;
        containerScroller.Reposition();
        scrollerScrollView.RestrictWithinBounds(true);
    }

    /// <summary>
    /// Loads the picture from a local path. If TextureWizard reports it already prepared for this
    /// overlap, seed and path, cutting is skipped and FinishCutting starts placing at once;
    /// otherwise cutting runs step by step from LateUpdate.
    /// </summary>
    IEnumerator StartTexturePreparation(string path)
    {
        WWW www = new WWW("file://" + path);
        yield return www;
        TextureWizard.LoadTexture(www.texture, path);
        
        if ( TextureWizard.IsPrepared(overlap, SaveGameManager.state.seed, path) )
        {
            progress.ReportingMode = Mode.PLACE;
            started = true;
            FinishCutting();
        }
        else
        {
            TextureWizard.Reset();
            cutting = true;
            TextureWizard.StartTexturePreparation(overlap, SaveGameManager.state.seed);
        }
        // Set in both branches; LateUpdate does nothing until it is true.
        started = true;
        hint.IsInitializedHintSize = true;
        finishedPlacing = false;
    }

    /// <summary>
    /// Cuts until IncrementalPreparation returns true, then places until IncrementalPlacing returns
    /// true, and calls FinishPlacing on the following frame. For example, 100 pieces at 11 steps
    /// per frame need 10 frames of placing, and FinishPlacing runs on the 11th.
    /// </summary>
    private void LateUpdate()
    {
        if (!_ready && started)
        {
            if (cutting)
            {
                int cuts = MAX_CUTS_PER_FRAME;
                // The !placing test ends cutting steps within the same frame once FinishCutting
                // has switched phases.
                while (--cuts > 0 && !placing)
                    if (!TextureWizard.IncrementalPreparation())
                        progress.Refresh((1f * placed + 1) / getSize());
                    else
                        FinishCutting();
            }
            if (placing)
            {
                if (finishedPlacing)
                    FinishPlacing();
                else
                {
                    int puts = MAX_PUTS_PER_FRAME;
                    while (--puts > 0 && !_ready)
                    {
                        // Progress is (placed + 1) / size, so after piece 49 of 100 it shows 0.5.
                        if (!IncrementalPlacing())
                            progress.Refresh((1f * placed + 1) / getSize());
                        else
                            finishedPlacing = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives the hint the uncut texture and starts the placing phase.
    /// </summary>
    void FinishCutting()
    {
        hint.SetTexture(TextureWizard.originalTexture);
        cutting = false;
        placed = -1;
        placing = true;
    }

    bool finishedPlacing;
    bool IncrementalPlacing()
    {
        placed++;

        if (placed < getSize())
        {
            // New games create pieces on the field, resumed games in the scroller; AddPiece then
            // registers each piece in the save state.
            if (GameState.isStartedNewGame)
                puzzlePieces[placed] = new PuzzlePiece(this, placed, containerField);
            else
                puzzlePieces[placed] = new PuzzlePiece(this, placed, containerScrollerTransform);

            // Lower ids get higher depth: with 100 pieces, piece 0 gets 100 and piece 99 gets 1.
            puzzlePieces[placed].SetDepthWithoutShadow(getSize() - placed);
            SaveGameManager.state.AddPiece(placed, puzzlePieces[placed]);
            
            if (placed == 0)
                PrepareScroller();

            return false;
        }
        else        
            return true;
    }
   
    /// <summary>
    /// Closes the progress popup, shows the banner and marks the game ready. New games go through
    /// PlayPiecesAnimation, whose last tween calls StartGame.
    /// </summary>
    void FinishPlacing()
    {
        _pieceAtlas.MarkSpriteListAsChanged();
        SetBanner();
        progress = null;
        Engine.UI.NavigationController.popView();
        placing = false;
        _ready = true;

        if (GameState.isStartedNewGame)
        {
            fieldScrollView.depth = 5;
            PlayPiecesAnimation();
        }
        else
            StartGame();
    }

    /// <summary>
    /// Each tutorial popup appears once per rotation setting, remembered by a SettingsManager flag.
    /// </summary>
    void StartGame()
    {
        if (GameState.isStartedNewGame)
        {
            // check if shows rotation tutorial.
            if (GameState.GetRotation() && !SettingsManager.GetBoolean("is_tutorial_showed_with_rotation"))
            {
                SettingsManager.SetBoolean("is_tutorial_showed_with_rotation", true);
                Engine.UI.NavigationController.pushViewPopUp(new TutorialViewController(OnTutorialClosed, NGUIUIManager.GetUIRoot()));
            }
            if (!GameState.GetRotation() && !SettingsManager.GetBoolean("is_tutorial_showed_without_rotation"))
            {
                SettingsManager.SetBoolean("is_tutorial_showed_without_rotation", true);
                Engine.UI.NavigationController.pushViewPopUp(new TutorialViewController(OnTutorialClosed, NGUIUIManager.GetUIRoot()));
            }
        }

        scrollerScrollView.ResetPosition();
        // The scroller is shuffled and pieces rotated before collectGroups merges field pieces and
        // checks completion; every piece then tries to lock before the save.
        shuffleMembers();
        RotatePieceRandomAtStart();
        collectGroups();

        foreach (PuzzlePiece piece in puzzlePieces)
            piece.tryToLock();

        SaveGameManager.UpdateAndSave();
        PrepareTimer();
        GameTimer.StartTimer();
        if (OnPuzzleLoaded != null)
            OnPuzzleLoaded();
    }

    /// <summary>
    /// New games start at zero; resumed games continue from the saved time.
    /// </summary>
    void PrepareTimer()
    {
        if (GameState.isStartedNewGame)
            GameTimer.currentTime = 0;
        else
            GameTimer.currentTime = SaveGameManager.state.spentInGameTime;
    }
    
    /// <summary>
    /// On pause, pieces held in the overlay container go back to the scroller at a height of one
    /// cell with their colliders enabled, and the spent time is saved. On resume only the timer
    /// restarts.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            GameTimer.PauseTimer();
            foreach (PuzzlePiece piece in puzzlePieces)
            {
                if (piece != null && piece.isContainerOverlay())
                {
                    piece.putToScroller(true);
                    Vector3 toPosition = new Vector3(piece.getTransform().localPosition.x, containerScroller.cellHeight, piece.getTransform().localPosition.z);
                    piece.draggable.dragTo(ref toPosition);
                    piece.draggable.EnableCollider();
                }
            }
            containerScroller.Reposition();
            if (SaveGameManager.state != null)
            {
                SaveGameManager.state.spentInGameTime = GameTimer.currentTime;
                SaveGameManager.Save();
            }
        }
        else
            GameTimer.ResumeTimer();
    }

    /// <summary>
    /// With the saved flag, quit followed by destroy writes the save once.
    /// </summary>
    void OnApplicationQuit()
    {
        if (!saved)
            SaveGame();
    }

    public void OnDestroy()
    {
        StopAllCoroutines();
        if (!saved)
            SaveGame();

        // Unity's Destroy takes effect at frame end, so the atlases are still non-null below and
        // their material textures can be cleared.
        puzzleStack.Dispose();
        puzzleStack = null;

        for (int i = 0; i < puzzlePieces.Length; i++)
            if (puzzlePieces[i] != null)
                puzzlePieces[i].Dispose();
        puzzlePieces = null;

        Destroy(_pieceAtlas);
        Destroy(_pieceAtlasForFlash);
        if (_pieceAtlas != null)
        {
            _pieceAtlas.spriteMaterial.mainTexture = null;
            _pieceAtlas.spriteMaterial = null;
        }
        if (_pieceAtlasForFlash != null)
        {
            _pieceAtlasForFlash.spriteMaterial.mainTexture = null;
            _pieceAtlasForFlash.spriteMaterial = null;
        }

        // Static events are cleared only if no newer instance has taken over sharedInstance.
        if (sharedInstance == this)
        {
            OnPuzzleLoaded = null;
            OnTutorialClosed = null;
        }

        UIDrawCall.ReleaseAll();
        Resources.UnloadUnusedAssets();
    }

    bool saved;
    /// <summary>
    /// Stops the timer, stores the spent time if a state exists, and sets saved.
    /// </summary>
    void SaveGame()
    {
        GameTimer.StopTimer();
        if (SaveGameManager.state != null)
        {
            SaveGameManager.state.spentInGameTime = GameTimer.currentTime;
            SaveGameManager.Save();
        }
        saved = true;
    }

    /// <summary>
    /// Waits until the end of the frame, then stops all coroutines on this component.
    /// </summary>
    IEnumerator DestroyCoroutine()
    {
        yield return new WaitForEndOfFrame();
        StopAllCoroutines();
    }

    /// <summary>
    /// Only new games with rotation on get random rotations.
    /// </summary>
    void RotatePieceRandomAtStart()
    {
        if (GameState.isStartedNewGame)
            if (GameState.GetRotation())
                foreach (PuzzlePiece piece in puzzlePieces)
                    piece.pieceRotation.RotateRandom();
    }

    private void PlayPiecesAnimation()
    {
        PreparePieceTween();
    }

    /// <summary>
    /// Tweens every piece toward the scroller position, shifted up or down at random within 45% of
    /// the scroller bounds height. Each starts after 0.5 s plus 0.01 s per index and lasts 0.2 s,
    /// so with 100 pieces the last starts at 1.49 s. The NGUI camera stays disabled until all have
    /// finished.
    /// </summary>
    private void PreparePieceTween()
    {
        List<TweenPosition> tweenList = new List<TweenPosition>();
        Vector3 baseTweenPosition = scrollerScrollView.transform.position;
        // Count of tweens still running, shared by all finish callbacks.
        IntWrapper finishedTweenCount = new IntWrapper(puzzlePieces.Length);
        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(scrollerBoundsTransform);
        NGUIUIManager.sharedInstance.nguiGamera.enabled = false;
        for (int i = 0; i < puzzlePieces.Length; i++)
        {
            const float DELAY = 0.5f;
            const float STEP = 0.01f;
            const float DURATION = 0.2f;
            puzzlePieces[i].putToContainer(0, true);
            puzzlePieces[i].draggable.SetPickedByAnimation(true);
            TweenPosition tween = puzzlePieces[i].draggable.gameObject.AddComponent<TweenPosition>();
            tween.enabled = false;
            tween.worldSpace = true;
            tween.from = tween.cachedTransform.position;
            tween.to = baseTweenPosition - Vector3.up * UnityEngine.Random.Range(-bounds.size.y * 0.45f, bounds.size.y * 0.45f);
            tween.delay = DELAY + i * STEP;
            tween.duration = DURATION;
            // tween is declared inside the loop, so each callback sees its own tween. When the
            // count reaches zero, the camera is re-enabled, every tween component is removed and
            // StartGame runs.
            tween.SetOnFinished(new EventDelegate(delegate
                {
                    Draggable draggable = tween.cachedTransform.GetComponent<Draggable>();
                    draggable.puzzlePiece.draggable.SetPickedByAnimation(false);
                    draggable.puzzlePiece.putToContainer((int) ContainerType.Screen, true);
                    draggable.UpdateScrollView();
                    if (--finishedTweenCount.Value == 0)
                    {
                        NGUIUIManager.sharedInstance.nguiGamera.enabled = true;
                        while (tweenList.Count > 0)
                        {
                            tweenList[0].onFinished.Clear();
                            Destroy(tweenList[0]);
                            tweenList.Remove(tweenList[0]);
                        }
                        StartGame();
                    }
                }));
            tweenList.Add(tween);
            tween.PlayForward();
        }
    }

    public class IntWrapper
    {
        public IntWrapper(int value)
        {
            Value = value;
        }

        public int Value { get; set; }
    }

    public float getOverlap()
    {
        return overlap;
    }

    /// <summary>
    /// Total pieces from the current PuzzleGrid dimensions; valid only after PuzzleGrid.init.
    /// </summary>
    public int getSize()
    {
        return PuzzleGrid.X * PuzzleGrid.Y;
    }

    public PuzzlePiece[] getPieces()
    {
        return puzzlePieces;
    }

    /// <summary>
    /// Returns pieces in the order of the given ids, each of which must be a valid index.
    /// </summary>
    public PuzzlePiece[] getPieces(int[] list)
    {
        PuzzlePiece[] pieces = new PuzzlePiece[list.Length];
        int i = 0;
        foreach (int id in list)
        {
            pieces[i] = puzzlePieces[id];
            i++;
        }
        return pieces;
    }

    /// <summary>
    /// At exactly 10 active groups, ads are preloaded. At one group, if not yet finished, ads and
    /// events fire, finish is scheduled 0.2 s later, and true is returned. Interstitials need an
    /// even session count and more than 5 recorded starts.
    /// </summary>
    public bool finished()
    {
        if (puzzleStack.getActiveGroupsCount() == 10)
        {
            AdSDK.PreloadVideoAd();
            int counter = PlayerPrefs.GetInt("startPuzzle", 0);
            Debug.Log(counter);
            if (AdSDK.instance.session % 2 == 0 && counter > 5)
                AdSDK.PreloadInterstitialAd();
        }

        if (!isFinished && puzzleStack.getActiveGroupsCount() == 1)
        {
            int counter = PlayerPrefs.GetInt("startPuzzle", 0);
            Debug.Log(counter);
            if (AdSDK.instance.session % 2 == 0 && counter > 5)
                AdSDK.ShowInterstitialAd();
            AdSDK.instance.session++;
            AdSDK.SendEvent("PUZZLE_FINISH");
			AdSDK.SendEvent("Finished_Per_Session_" + AdSDK.instance.session );
			AdSDK.SendEvent("Size_finished_" + GameState.GetPiecesCount());
			if(GameState.GetRotation())
				AdSDK.SendEvent("Finished_puzzle_Rotation");

            Invoke("finish", 0.2f);
            AdSDK.SetSideBannerVisible(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs via Invoke: snaps pieces home, stops the timer, records the best time, marks the save
    /// completed and opens the next-puzzle popup with the banner width.
    /// </summary>
    void finish()
    {
        isFinished = true;
        arrangeCompletedPieces();

        GameTimer.StopTimer();

        CheckBestPuzzleTime();

        SaveGameManager.state.completed = true;
        SaveGameManager.state.spentInGameTime = GameTimer.currentTime;
        SaveGameManager.UpdateAndSave();

        fieldBorder.gameObject.SetActive(false);

        Engine.UI.NavigationController.pushViewPopUp(
            new GoNextViewController(NGUIUIManager.GetUIRoot(), GetLength(), this));
    }

    void CheckBestPuzzleTime()
    {
        Content.DefaultOpenedPackage = Content.GetActivePictureSet();
        Picture currentPicture = Content.DefaultOpenedPackage.GetAvailablePicture(GameState.GetIndex());
        int bestTime = currentPicture.GetBestTime(GameState.Mode);
        // A best time of zero or less counts as none; e.g. a best of 300 and a current time of 250
        // stores 250.
        if (GameTimer.currentTime < bestTime || bestTime <= 0)
            currentPicture.SetBestTime(GameState.Mode, GameTimer.currentTime);
        ContentLoader.Save();
    }

    /// <summary>
    /// Each piece is turned upright, placed at the coordinates of its own id and made undraggable.
    /// </summary>
    private void arrangeCompletedPieces()
    {
        for (int id = 0; id < getSize(); id++)
        {
            puzzlePieces[id].pieceRotation.RotateToNormal();
            puzzlePieces[id].setCoordinates(puzzlePieces[id].getID());
            puzzlePieces[id].draggable.disableDrag();
        }
    }

    ///<summary>
    /// Метод рандомно перемешивает фишки в скроллере
    ///</summary>
    public void shuffleMembers()
    {
        List<Transform> scrollerPieces = new List<Transform>();
        int count = 0;
        for (int i = 0; i < piecesCount; i++)
        {
            Transform pieceTransform = puzzlePieces[i].getGo().transform;
            if (pieceTransform.parent.Equals(containerScrollerTransform))
            {
                scrollerPieces.Add(pieceTransform);
                count++;
            }
        }
        // Only scroller pieces take part, and only when there are more than 2. Each step picks a
        // random remaining piece and gives it the next sibling index and a y of 50 units per
        // index. With 3 pieces, the first is drawn from 3 and becomes index 0, the next from 2,
        // then the last.
        if (count > 2)
        {
            int currentIndex = 0;
            for (int k = count; k > 0; k--)
            {
                Transform pieceTransform = scrollerPieces[UnityEngine.Random.Range(0, k)];
                pieceTransform.SetSiblingIndex(currentIndex);
                pieceTransform.localPosition = new Vector3(pieceTransform.localPosition.x, currentIndex * 50f, pieceTransform.localPosition.z);
                currentIndex++;
                scrollerPieces.Remove(pieceTransform);
            }
        }
        containerScroller.Reposition();
        scrollerScrollView.ResetPosition();
    }

    /// <summary>
    /// Sound is muted while field pieces merge. The offset is current minus home coordinates; e.g.
    /// id 5 in a 4-wide grid has home (1,1), so a piece at (3,2) passes (2,1) to catchNeighbors.
    /// </summary>
    void collectGroups()
    {
        bool wasSoundEnabled = MusicPlayer.isSoundEnabled;
        MusicPlayer.isSoundEnabled = false;
        foreach (PuzzlePiece piece in puzzlePieces)
        {
            if (piece.onField)
                piece.getGroup().catchNeighbors(piece.getCoordinates() - PuzzleGrid.indexToCoordinates(piece.getID()));
        }
        zUpdate();
        finished();
        MusicPlayer.isSoundEnabled = wasSoundEnabled;
    }

    /// <summary>
    /// Refreshes the group list, lifts small groups, then reorders pieces, in that order.
    /// </summary>
    public void zUpdate()
    {
        puzzleStack.updateGroupsList();
        puzzleStack.pullSmallGroupsUp();
        puzzleStack.rearrangePieces();
    }

    /// <summary>
    /// World-space corners ordered bottom-left, top-left, top-right, bottom-right; PuzzleGrid reads
    /// entries 0 and 2.
    /// </summary>
    public Vector3[] GetCorners(Transform trans) 
    {
        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(trans);
        Vector3[] playFieldCorners = new Vector3[4];

        playFieldCorners[0] = new Vector3(bounds.min.x, bounds.min.y);
        playFieldCorners[1] = new Vector3(bounds.min.x, bounds.max.y);
        playFieldCorners[2] = new Vector3(bounds.max.x, bounds.max.y);
        playFieldCorners[3] = new Vector3(bounds.max.x, bounds.min.y);

        return playFieldCorners;
    }

    /// <summary>
    /// Visits only border cells: on the first cell of an interior row it jumps X-1 to that row's
    /// last cell. A 4×4 grid checks 0–3, 4, 7, 8, 11, then 12–15. True if any checked piece is off
    /// the field and a border piece.
    /// </summary>
    public bool IsBorderPieceAvaible()
    {
        bool avaible = false;
        int i = 0;
        while(i < getSize() && !avaible)
        {
            if (!getPieces()[i].onField && getPieces()[i].isBorderPiece())
            {
                avaible = true;
            }

            if (i >= PuzzleGrid.X && i % PuzzleGrid.X == 0 && i < Puzzle.sharedInstance.getSize() - PuzzleGrid.X)
                i += PuzzleGrid.X - 1;
            else
                i++;
        }

        return avaible;
    }

    /// <summary>
    /// True if the scroller transform has any children.
    /// </summary>
    public bool IsAnyPieceInScroller()
    {
        return (containerScrollerTransform.childCount == 0) ? false : true;
    }
}
