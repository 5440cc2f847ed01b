/*
 * Turns inspector-assigned scene objects into static component references, so lesson scripts can
 * reach one another through the class name without holding their own links. Each public GameObject
 * is paired with a static field for the component it carries, and Awake fills every static in one
 * pass. LearningPlayDirection and LearningQuiz read lessonPlayDirectionManager and learningManager
 * this way.
 */
using UnityEngine;

public class LearningManagerRefs : MonoBehaviour {

    public GameObject sceneManager;
    /// <summary>
    /// Static, so one value is shared by every instance, and it stays null until some instance's
    /// Awake has run.
    /// </summary>
    public static LearningLogic learningManager;

    public GameObject lessonIntroductionHolder;
    public static LearningIntroduction introductionManager;

    public GameObject lessonConclusionHolder;
    public static LearningConclusion conclusionManager;

    public GameObject lessonTextHolder;
    public static LearningText lessonTextManager;

    public GameObject lessonPlayDirectionHolder;
    public static LearningPlayDirection lessonPlayDirectionManager;

    public GameObject tableHolder;
    public static LearningTable tableManager;

    public GameObject hpHolder;
    public static LearningHp hpManager;

    public GameObject bidboxHolder;
    public static LearningBidbox bidboxManager;

    public GameObject turnMarker;
    public static LearningTurnMarker turnMarkerManager;

    public GameObject dataBarHolder;
    public static LearningDataBar dataBarManager;

    public GameObject bidAbstractHolder;
    public static LearningBidAbstract bidAbstractManager;

    public GameObject quizHolder;
    public static LearningQuiz quizManager;

    /// <summary>
    /// Filling the statics in Awake makes them ready before any Start runs. Code that reads them
    /// from another script's Awake depends on script execution order. A holder without the
    /// component leaves the matching static null.
    /// </summary>
    void Awake () {

        learningManager = sceneManager.GetComponent<LearningLogic>();

        introductionManager = lessonIntroductionHolder.GetComponent<LearningIntroduction>();

        conclusionManager = lessonConclusionHolder.GetComponent<LearningConclusion>();

        lessonTextManager = lessonTextHolder.GetComponent<LearningText>();

        lessonPlayDirectionManager = lessonPlayDirectionHolder.GetComponent<LearningPlayDirection>();

        tableManager = tableHolder.GetComponent<LearningTable>();

        hpManager = hpHolder.GetComponent<LearningHp>();

        bidboxManager = bidboxHolder.GetComponent<LearningBidbox>();

        turnMarkerManager = turnMarker.GetComponent<LearningTurnMarker>();

        dataBarManager = dataBarHolder.GetComponent<LearningDataBar>();

        bidAbstractManager = bidAbstractHolder.GetComponent<LearningBidAbstract>();

        quizManager = quizHolder.GetComponent<LearningQuiz>();
    }
}
