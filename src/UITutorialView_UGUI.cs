/*
 * Drives step-by-step UI tutorials from config. UI open, UI resume and level-target-fly events
 * feed OpenTutorial, which asks JugeTutorial to pick an unfinished tutorial for that view and then
 * runs DoTutorial on step 1. DoTutorial reads the step's config and locks input. After the step's
 * delay it shows the words panel, character icon, voice, mask and an optional hand over a tagged
 * button, which is lifted above the mask and wired to CloseBt. CloseBt tears the step down,
 * advances step, and either shows the next step or calls CompleteTutorial, which records the id,
 * saves and restores game input. curTutorId and step are shared state: a curTutorId of -1 means no
 * tutorial is running, and other views read the static isTutorial flag.
 */
using calmefen;
using calmefen.Base;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;
using Alsanor.Foundation.Json;

[UILayer(1)]
public class UITutorialView_UGUI : MonoBehaviour
{
    /// <summary>
    /// Set true when a step is shown and set false only in CompleteTutorial; VictoryView_UGUI reads
    /// it to hold back the login bonus popup.
    /// </summary>
    public static bool isTutorial { get; private set; }

    [SerializeField]
    private GameObject hand;
    public Text words;
    public Text characterName;
    public GameObject characterIcon1;
    public GameObject characterIcon2;
    public GameObject panelWords;
    public GameObject mask;
    /// <summary>
    /// Index 0 holds the default words-panel position; entries from index 1 are matched by their
    /// name against the step's WordsPos.
    /// </summary>
    public List<Transform> posList = new List<Transform>();

    private string HAND_PATH = "Kikirara/Prefabs/TutorialHand";
    private List<string> handsNames = new List<string>();
    private List<GameObject> tutorialButtons = new List<GameObject>();
    private string CHARACTER_ICON_PATH = "Kikirara/PictureBooks/Tutorial_Icon/";
    private string VOICE_PATH = "Kikirara/Audio/Voice/";
    /// <summary>
    /// Id of the running tutorial, or -1 when none is running; OpenTutorial starts a new tutorial
    /// only while it is -1.
    /// </summary>
    private int curTutorId = -1;
    /// <summary>
    /// Steps are numbered from 1. JugeTutorial sets 1, CloseBt adds one per click, and
    /// CompleteTutorial or a skipped tutorial resets it to -1.
    /// </summary>
    private int step = -1;
    private GameObject currentHand;
    /// <summary>
    /// Views whose open or resume events still update curGameObject while a tutorial is already
    /// running.
    /// </summary>
    private List<string> _ListViews = new List<string>() { "AchievementView_UGUI", "AvatarView_UGUI", "GameMenuView_UGUI", "MapScreenView_UGUI" };

    private IUser user;
    private int curLevel => ModelInstance.Instance.levelListService.currentLevelIndex;
    /// <summary>
    /// The tagged button of the current step, lifted above the mask; CloseBt checks it for null to
    /// know whether sorting and the hand need resetting.
    /// </summary>
    private GameObject highlightTarget;
    private GameObject curGameObject;
    /// <summary>
    /// Config of the step being shown; the delayed display lambda and CloseBt both read this field
    /// when they run, so they see whatever step was set last.
    /// </summary>
    private UITutorialConfig.UITutorialStepInform stepInfor;
    private int openLevel_;
    
    /// <summary>
    /// Has to run before any event arrives, because InitDate fills user, which DoTutorial and
    /// JugeTutorial use.
    /// </summary>
    public void OnUIInit(BaseEventArg arg)
    {
        InitDate();
        
        EventManagerExtensionsClass.AddEvent<UIStateChangedArgs.OnUIOpenArg>(this, OpenUITutorial);
        EventManagerExtensionsClass.AddEvent<UIStateChangedArgs.OnUIResumeArg>(this, ResumeUITutorial);
        EventManagerExtensionsClass.AddEvent<UIEventArgs.LevelTargetFlyComplteArg>(this, EventTriggerTutorial);
    
        // Only logs the ids already completed; it changes no state.
        int id = -1;
        for (int i = 0; i < UITutorialConfig.GetTutorialIds().Count; i++)
        {
            id = UITutorialConfig.GetTutorialIds()[i];
            if (ModelInstance.Instance.user.IsTutorialComplete(id))
            {
                Log.Info("complete Tutorial  _Id ：" + id);
            }
        }

    }


    /// <summary>
    /// Passes the event name along, so tutorials whose config names an eventName can match here and
    /// not on a plain UI open or resume.
    /// </summary>
    private void EventTriggerTutorial(object sender, BaseEventArg arg)
    {
        UIEventArgs.LevelTargetFlyComplteArg e_ = arg as UIEventArgs.LevelTargetFlyComplteArg;
        OpenTutorial(e_.viewName, e_.gameObj, e_.eventName);
    }

    private void ResumeUITutorial(object sender, BaseEventArg arg)
    {
        UIStateChangedArgs.OnUIResumeArg e_ = arg as UIStateChangedArgs.OnUIResumeArg;
        OpenTutorial(e_.uiKey, e_.uiTarget);

    }

    private void OpenUITutorial(object sender, BaseEventArg arg)
    {
        UIStateChangedArgs.OnUIOpenArg e_ = arg as UIStateChangedArgs.OnUIOpenArg;
        OpenTutorial(e_.uiKey, e_.uiTarget);
    }

    private void OpenTutorial(string uiKey_, GameObject uiTarget_, string eventName_ = null)
    {
        // Moves the tutorial layer's parent to the end of its siblings so UGUI draws it above the
        // view that just opened.
        transform.parent.SetAsLastSibling();
        if (curTutorId == -1)
        {
            if (JugeTutorial(uiKey_, eventName_))
            {
                curGameObject = uiTarget_;
                DoTutorial(curTutorId, step);
            }
        }
        else
        {
            // While a tutorial runs no new one is started; listed views only refresh
            // curGameObject.
            if (_ListViews.Contains(uiKey_))
            {
                curGameObject = uiTarget_;
            }
        }
    }
    
    /// <summary>
    /// Called with step 1 from OpenTutorial and with later steps from CloseBt.
    /// </summary>
    private void DoTutorial(int _curTutorId, int _step)
    {
        // If the user's recorded max completed tutorial is already past this id, the tutorial is
        // marked complete and skipped without showing anything, e.g. a max of 5 with id 3 ends
        // here.
        if (user.GetMaxCompleteTutorial() > _curTutorId)
        {
            user.AddTutorialId(_curTutorId);
            EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.DateChangeSaveArg());
            curTutorId = -1;
            step = -1;
            return;
        }

        stepInfor = UITutorialConfig.GetUiTutoriaStepInform(_curTutorId, _step);

        // Input stays locked for the step delay plus 0.2, e.g. a delay of 0.5 locks for 0.7,
        // covering the gap until the step appears.
        BlockInput.Instance.LockUI(stepInfor.delayTime + 0.2f);

        // Game input stays off through every step and is turned back on in CompleteTutorial.
        UIManager.GetUIComponent<GlobalGameInput_UGUI>().enabled = false;

        // A disposable step records the tutorial as complete as soon as it is shown, so it is not
        // chosen again even if the remaining steps are never reached.
        if (stepInfor.disposable)
        {
            user.AddTutorialId(_curTutorId);
            EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.DateChangeSaveArg());
        }

        isTutorial = true;
        // Everything in this lambda waits stepInfor.delayTime before running.
        Loom.QueueOnMainThread(() =>
        {
            if (_curTutorId < 0 || _step < 0)
            {
                return;
            }
            // The step change is raised only when some listener is registered for it.
            if (EventManager.HasEventID<UIEventArgs.TutorialStepChangedArg>())
            {
                EventManagerExtensionsClass.InvokeEvent(this, new UIEventArgs.TutorialStepChangedArg() { stepInfo = stepInfor });
            }
            // These four skill names also raise InnerPropTutorialArg; CloseBt turns board input
            // back on for the same names.
            if (stepInfor.gameObj == "0_Skill" || stepInfor.gameObj == "1_Skill" || stepInfor.gameObj == "2_Skill" || stepInfor.gameObj == "3_Skill"
)
            {
                EventManagerExtensionsClass.InvokeEvent(this, new TutorialEventArgs.InnerPropTutorialArg());
            }
            if (stepInfor.viewName == typeof(TutorialPictureBookView_UGUI).ToTypeString())
            {
                UIManager.OpenUI<TutorialPictureBookView_UGUI>(new UIViewArgs.OpenTutorialPictureBookViewArg() { pictureBooksFileName = stepInfor.openPictureBook});
            }

            panelWords.SetActive(!string.IsNullOrEmpty(stepInfor.words));
            words.text = Localization.GetTextFormat(stepInfor.words);
            if (!string.IsNullOrEmpty(stepInfor.characterName))
            {
                characterName.gameObject.SetActive(true);
                characterName.text = Localization.GetTextFormat(stepInfor.characterName) + ":";
            }
            else
            {
                characterName.gameObject.SetActive(false);
            }

            if (stepInfor.voice != 0 && user.isSeOn)
            {
                // Voice ids up to 21 map to K plus a two-digit number, larger ones to L counting
                // again from 1: voice 7 gives K07, voice 23 gives L02.
                string audioId = "K" + stepInfor.voice.ToString().PadLeft(2, '0');
                if (stepInfor.voice > 21)
                {
                    audioId = "L" + (stepInfor.voice-21).ToString().PadLeft(2, '0');
                }
                var clip = ResourcesEx.LoadResourcesOrLocal<AudioClip>(VOICE_PATH + audioId);
                ModelInstance.Instance.audioService.audioRegistry.voiceAudioSource.PlayOneShot(clip,0.7f);
            }

            if (!string.IsNullOrEmpty(stepInfor.characterIcon))
            {
                // Only these two icon names pick an icon; any other non-empty name leaves both
                // icons as they were.
                if (stepInfor.characterIcon == "kikilala_1")
                {
                    characterIcon1.SetActive(true);
                    characterIcon2.SetActive(false);
                }
                else if (stepInfor.characterIcon == "kikilala_2")
                {
                    characterIcon1.SetActive(false);
                    characterIcon2.SetActive(true);
                }
            }
            else
            {
                characterIcon1.SetActive(false);
                characterIcon2.SetActive(false);
            }
            // Reset to the default position first, so a WordsPos with no matching entry still gets
            // a defined place.
            panelWords.transform.localPosition = posList[0].localPosition;
            bool isHasGameObj = false;
            for (int i = 1; i < posList.Count; i++)
            {
                if (posList[i].name == stepInfor.WordsPos)
                {
                    panelWords.transform.localPosition = posList[i].localPosition;
                    break;
                }
            }
            if (!string.IsNullOrEmpty(stepInfor.gameObj))
            {
                // Re-queried on every step because the tagged buttons depend on which views are
                // open; the list is kept for CloseBt and CompleteTutorial.
                tutorialButtons = UIManager.GetUIGameObjectsWithTag("Tutorial");
                for (int i = 0; i < tutorialButtons.Count; i++)
                {

                    // Inactive buttons are skipped, so a hidden object with the same name cannot
                    // be picked.
                    if (!tutorialButtons[i].activeInHierarchy)
                    {
                        continue;
                    }
                    // The loop does not break, so when several active buttons share the name, each
                    // gets CloseBt and the last one stays in highlightTarget.
                    if (tutorialButtons[i].name == stepInfor.gameObj)
                    {
                        highlightTarget = tutorialButtons[i];
                        Button btn = highlightTarget.GetComponent<UnityEngine.UI.Button>();
                        if (null == btn)
                        {
                            btn = highlightTarget.AddComponent<UnityEngine.UI.Button>();
                        }
                        // Removing first keeps a single listener when the same button is used by
                        // more than one step.
                        btn.onClick.RemoveListener(CloseBt);
                        btn.onClick.AddListener(CloseBt);
                        SetHighlightTarget();

                        if (stepInfor.showHand)
                        {
                            // Any previous hand is destroyed so only one hand exists at a time.
                            if(currentHand != null)
                            {
                                Destroy(currentHand);
                            }
                            GameObject resPrefab = ResourcesEx.LoadResourcesOrLocal<GameObject>(HAND_PATH);
                            currentHand = Instantiate(resPrefab, mask.transform);
                            currentHand.transform.position = highlightTarget.transform.position;
                            currentHand.transform.rotation = Quaternion.Euler(stepInfor.handRotation_x, stepInfor.handRotation_y, stepInfor.handRotation_z);
                            // handType 2 shows the second hand variant; every other value shows
                            // the first.
                            if (stepInfor.handType == 2)
                            {
                                currentHand.GetComponent<TutorialHandView_UGUI>().hand_1.SetActive(false);
                                currentHand.GetComponent<TutorialHandView_UGUI>().hand_2.SetActive(true);
                            }
                            else
                            {
                                currentHand.GetComponent<TutorialHandView_UGUI>().hand_1.SetActive(true);
                                currentHand.GetComponent<TutorialHandView_UGUI>().hand_2.SetActive(false);
                            }
                        }
                        isHasGameObj = true;
                    }                        
                }
            }

            mask.GetComponent<Image>().enabled = stepInfor.showMask;
            // When a target was found, the mask and words-panel buttons are made non-interactable,
            // leaving the target's CloseBt listener as the click that advances the step.
            mask.GetComponent<Button>().interactable = !isHasGameObj;
            words.transform.parent.GetComponent<Button>().interactable = !isHasGameObj;
            mask.SetActive(stepInfor.showMask);
            // Only the alpha comes from config; the mask colour is always white.
            mask.GetComponent<Image>().color = new Color(1, 1, 1, stepInfor.maskAlpha);

       
        },
    stepInfor.delayTime);

        // Runs at once, not after the delay, so tracking is sent when the step is scheduled.
        FunnelTrack();
    }

    private void FunnelTrack()
    {
        List<object> parameters_ = new List<object>();
        // A funnelTrack of "0" or empty means no tracking; otherwise its text is sent as the only
        // parameter.
        if (stepInfor.funnelTrack == "0" || string.IsNullOrEmpty(stepInfor.funnelTrack))
        {
            return;
        }
        parameters_.Add(stepInfor.funnelTrack);
        ModelInstance.Instance.pitayaService.SendLogInfo("funnel_track", parameters_);
    }

    private void ForIPhoneX()
    {
        // Integer division: 2436 by 1125 gives 2 and moves the default words position, while 1920
        // by 1080 gives 1 and leaves it.
        if (Screen.height / Screen.width >= 2)
        {
            posList[0].GetComponent<RectTransform>().anchoredPosition = new Vector3(0,50,0);
        }
    }



    /// <summary>
    /// Advances the tutorial by one step; reached through the CloseBt listener placed on the
    /// highlighted button.
    /// </summary>
    public void CloseBt()
    {
        if (stepInfor.viewName == typeof(TutorialPictureBookView_UGUI).ToTypeString())
        {
            TutorialPictureBookView_UGUI uIComponent = UIManager.GetUIComponent<TutorialPictureBookView_UGUI>();
            // Clicks before the picture book animation ends are ignored and do not advance the
            // step.
            if (!uIComponent.isPicturenBookAnimationEnd)
            {
                return;
            }
            UIManager.CloseUI<TutorialPictureBookView_UGUI>();
        }
        if (stepInfor.gameObj == "0_Skill" || stepInfor.gameObj == "1_Skill" || stepInfor.gameObj == "2_Skill" || stepInfor.gameObj == "3_Skill")
        {
            GameMediator_UGUI.Instance.boardView.acceptingInput = true;
        }
        if (stepInfor.gameObj == "3_tutorial")
        {
            EventManagerExtensionsClass.InvokeEvent(this, new TutorialEventArgs.AvatarViewTutorial());
        }
        if (stepInfor.gameObj == "Task_Tutorial")
        {
            EventManagerExtensionsClass.InvokeEvent(this, new TutorialEventArgs.TaskViewTutorial());
        }
        mask.SetActive(false);
        panelWords.SetActive(false);
        if (null != highlightTarget)
        {
            // Every tagged button loses its sorting override, not just the target, so nothing
            // stays above the mask.
            for (int i = 0; i < tutorialButtons.Count; i++)
            {
                if (tutorialButtons[i].GetComponent<Canvas>() != null)
                {
                    tutorialButtons[i].GetComponent<Canvas>().overrideSorting = false;
                }
            }
            Destroy(currentHand);
            highlightTarget = null;
        }
        // Steps start at 1, so with 3 configured steps the click on step 3 makes step 4 and
        // IsComplete ends the tutorial.
        step = step + 1;
        if (curTutorId != -1 && step != -1)
        {
            if (IsComplete())
            {
                CompleteTutorial();
            }
            else
            {
                DoTutorial(curTutorId, step);
            }
        }
    }

    /// <summary>
    /// Records the id, saves, clears the shared state and detaches CloseBt from every tagged button
    /// that has a Button.
    /// </summary>
    private void CompleteTutorial()
    {
        UIManager.GetUIComponent<GlobalGameInput_UGUI>().enabled = true;
        user.AddTutorialId(curTutorId);
        EventManagerExtensionsClass.InvokeEvent(this, new  GameDataEventArgs.DateChangeSaveArg());
        isTutorial = false;
        curTutorId = -1;
        step = -1;
        for (int i = 0; i < tutorialButtons.Count; i++)
        {
            if (tutorialButtons[i].GetComponent<Button>() != null)
            {
                tutorialButtons[i].GetComponent<Button>().onClick.RemoveListener(CloseBt);
            }
        }
    }



    private bool IsComplete()
    {
        int maxStep = UITutorialConfig.GetUITutorialById(curTutorId).steps.Count;
        return step > maxStep;
    }



    void SetHighlightTarget()
    {
        if (highlightTarget.GetComponent<Canvas>()== null)
        {
            // A nested Canvas with overrideSorting draws the target above the mask, and the
            // GraphicRaycaster is added so that Canvas still receives clicks.
            highlightTarget.AddComponent<Canvas>().overrideSorting = true;
            highlightTarget.AddComponent<GraphicRaycaster>();
        }
        Canvas canvas = highlightTarget.GetComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = 2;
        canvas.sortingLayerID = 2;
    }



    /// <summary>
    /// Picks the first unfinished tutorial for the view; on success it sets curTutorId and step 1.
    /// </summary>
    bool JugeTutorial(string name, string eventName)
    {
        if (curTutorId != -1)
        {
            return false;
        }
        List<int> ids = UITutorialConfig.GetTutorByTriggerView(name);
        if (ids != null && ids.Count > 0)
        {
            int _id = -1;
            for (int i = 0; i < ids.Count; i++)
            {
                _id = ids[i];
                // Completed ids are skipped and the search goes on.
                if (user.IsTutorialComplete(_id))
                {
                    Log.Info("complete Tutorial  _Id ：" + _id);
                    continue;
                }

                var inform = UITutorialConfig.GetUITutorialById(_id);
                if (inform != null)
                {
                    // An empty eventName matches any trigger; a named one needs the same event
                    // name.
                    if (string.IsNullOrEmpty(inform.eventName) || inform.eventName == eventName)
                    {
                        if (SpecialCondition(inform.openLevelId, inform.completeLevelId))
                        {
                            curTutorId = _id;
                            step = 1;
                            return true;
                        }
                        // A failed level condition moves on to the next id.
                        continue;
                    }
                       
                }
                // An id with no config or a different eventName ends the search, so later ids for
                // this view are not checked.
                inform = null;
                break;
            }
        }
        return false;
    }

    /// <summary>
    /// A value of 0 or less means no condition of that kind.
    /// </summary>
    bool SpecialCondition(int openLevel, int complteLevel)
    {
        ILevelList level = ModelInstance.Instance.levelListService;

        if (openLevel > 0)
        {
            // The open level has to equal the current level index.
            if (openLevel != curLevel)
            {
                return false;
            }
        }

        if (complteLevel > 0)
        {
            // The complete level has to equal the max cleared main level, that level has to have
            // data with at least one star, and it has to be the level being played now; e.g. 3
            // passes only while level 3 is current, cleared and starred.
            if(complteLevel != user.GetMaxClearedMainLevel())
            {
                return false;
            }
            else if(complteLevel == user.GetMaxClearedMainLevel())
            {
                if(user.GetLevelData(user.GetMaxClearedMainLevel())==null)
                {
                    return false;
                }
                if(user.GetLevelData(user.GetMaxClearedMainLevel()).star <=0)
                {
                    return false;
                }
                if(level.currentLevelIndex != user.GetMaxClearedMainLevel())
                {
                    return false;
                }
            }
        }
        return true;
    }

    private void InitDate()
    {
        // Hides the mask and words panel, and caches the user model used by the tutorial checks.
        mask.SetActive(false);
        panelWords.SetActive(false);
        user = ModelInstance.Instance.user;
    }

    private void OnDestroy()
    {
        EventManagerExtensionsClass.RemoveAllEvent(this.gameObject);
    }

    public void OnUIOpen(BaseEventArg arg)
    {
        // Re-applies the words-panel position check each time the view opens or resumes.
        ForIPhoneX();
    }

    public void OnUIHide(BaseEventArg arg)
    {
        
    }

    public void OnUIResume(BaseEventArg arg)
    {
        ForIPhoneX();
    }

    public void OnUIClose(BaseEventArg arg)
    {
        
    }
}
