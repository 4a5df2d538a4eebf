/*
 * Queues the startup panels still needed before the title screen. Awake sets one flag for a
 * missing language choice and one for a missing screamers option entry. Start enqueues the
 * matching panels in stateOrder and shows the first. Each TryShowNextPanel call then shows the
 * next panel, and once the queue is empty the camera exit transition runs and ends at the title
 * scene. With no panels queued, the title loads directly.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class InitialScreenDirector : SerializedMonoBehaviour
{
    static InitialScreenDirector instance;
    [SerializeField] Dictionary<InitialScreenState, IFirstScreenQueuablePanel> panels = new Dictionary<InitialScreenState, IFirstScreenQueuablePanel>();
    [SerializeField] Com.LuisPedroFonseca.ProCamera2D.ProCamera2DTransitionsFX transition;
    Queue<IFirstScreenQueuablePanel> panelQueue = new Queue<IFirstScreenQueuablePanel>();
    InitialScreenState state;
    InitialScreenState[] stateOrder = new InitialScreenState[] { InitialScreenState.LangSelect, InitialScreenState.ScreamersPreventSelection };

    public static void TryShowNextPanel()
    {
        instance?._TryShowNextPanel();
    }

    void Awake()
    {
        instance = this;
        SelectState();
        SubscribeEvents();
    }

    void Start()
    {
        ProcessState();
        TryGetFirstPanel();
    }

    private void TryGetFirstPanel()
    {
        if (panelQueue.Count > 0)
        {
            _TryShowNextPanel();
            // The camera enter transition starts half a second after the first panel is activated.
            DOTween.Sequence().InsertCallback(0.5f, transition.TransitionEnter);
        }
        else
            Atto.Core.Get<ISceneService>().GoToTitle();
    }

    private void SubscribeEvents()
    {
        transition.OnTransitionExitEnded = Atto.Core.Get<ISceneService>().GoToTitle;
    }

    void _TryShowNextPanel()
    {
        if (panelQueue.Count > 0)
        {
            panelQueue.Dequeue().Activate();
        }
        else
            transition.TransitionExit();
    }

    void SelectState()
    {
        TryGetLanguageSelectedState();
        TryGetScreamersAllowedState();
    }

    void TryGetScreamersAllowedState()
    {
        Atto.Core.Get<IDataBase>().HasEntry(MainDatabaseOptionsKeys.SCREAMERS_ALLOWED).Done(hasEntry=> {
            // Set inside the Done callback, so ProcessState in Start sees this flag only if the
            // callback has run by then.
            state |= hasEntry ? 0 : InitialScreenState.ScreamersPreventSelection;
        });        
    }

    void TryGetLanguageSelectedState()
    {
        state |= Atto.Core.Get<ILocalizationService>().IsLanguageSelected ? 0 : InitialScreenState.LangSelect;
    }

    void ProcessState()
    {
        // stateOrder fixes the order, so with state 0b110 the language panel shows before the
        // screamers panel.
        foreach(var screenState in stateOrder)
        {
            if (ContainsState(screenState))
            {
                panelQueue.Enqueue(panels[screenState]);
            }
        }
    }

    bool ContainsState(InitialScreenState screenState)
    {
        return (state & screenState) != 0;
    }

    [Flags]
    enum InitialScreenState
    {
        LangSelect = 0b010,
        ScreamersPreventSelection = 0b100,
        AllSelected = 0b110,
    }
}
