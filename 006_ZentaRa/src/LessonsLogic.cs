/*
 * Drives the teachers and lessons screen: it downloads the professor list through the connection
 * manager, drops lessons without asset bundles, saves a serializable copy to a local file and
 * builds one prefab row per teacher or lesson. Start registers a connection named "loadTeachers"
 * whose work method is LoadTeachers, and the manager reports back through the IConnectionCallback
 * methods, which switch on that name. professorsList, professorsLocalList and lessonsList are
 * shared by every step, while currentSection and currentTeacher pick the panel and the lessons
 * shown. UpdateLesson reruns the same download as "updateLesson" and then refreshes only the row
 * it was given.
 */
using UnityEngine;
using Resources = UnityEngine.Resources;
using System.Collections.Generic;
using System.IO;
using System;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.Client;
using UnityEngine.UI;
using DG.Tweening;
using FenroTor.Localization;
using FenroTor.Sound;
using FenroTor.Scenes;
using static FenroTor.Tools;
using FenroTor;
using ZentaRa;
using TMPro;
using Debug = ZentaRa.Debug;
using Values = FenroTor.Values;

public class LessonsLogic : MonoBehaviour, ZentaRa.ConnectionManager.IConnectionCallback
{
    /// <summary>
    /// Prefixes every log line and exception message from this class; the nested LocalDataBinder
    /// also uses it, which a private const allows.
    /// </summary>
    private const string tracePrefix = "[LESSONS LOGIC] - ";

    #region Properties
    [Header("HEIGHT REFERENCES")]
    public RectTransform teacherTemplateHeight;
    public RectTransform lessonTemplateHeight;

    private SceneSection currentSection;
    public SceneSection CurrentSection{
        get {return currentSection;}
        set {currentSection = value;}
    }

    /// <summary>
    /// Stays -1 until a teacher is chosen. It is the key into lessonsList when lesson rows are
    /// printed and when an updated lesson is looked up, so it must hold an existing professor id
    /// whenever the Lessons section is shown.
    /// </summary>
    private int currentTeacher;
    public int CurrentTeacher{
        get {return currentTeacher;}
        set {currentTeacher = value;}
    }

    [Header("LIST PARENTS")]
    public Transform teachersVerticalList;
    public Transform lessonsVerticalList;

    [Header("SECTIONS HOLDERS")]
    public RectTransform sectionsHolderRt;
    /// <summary>
    /// Target anchored positions for sectionsHolderRt: index 0 shows the teachers panel and index 1
    /// the lessons panel. SetSection indexes it with SectionToInt, so that mapping has to return 0
    /// or 1.
    /// </summary>
    private Vector2[] sectionsOffset;
    public RectTransform teachersHolderRt;
    public RectTransform lessonsHolderRt;

    [Header("ERRORS")]
    public TextMeshProUGUI teachersErrorLabel;
    public TextMeshProUGUI lessonsErrorLabel;
    public Button teachersErrorBtn;
    public Button lessonsErrorBtn;

    //Elementos obligatorios
    private List<Professor> professorsList;
    /// <summary>
    /// Maps each professor id to the lessons that passed IsValidLesson; LoadTeachersLessons
    /// rebuilds it in full after every download.
    /// </summary>
    private Dictionary<int,List<Lesson>> lessonsList;

    /// <summary>
    /// Serializable mirror of professorsList that SaveTeachersLocal writes to disk; it is kept in
    /// step with the filtering done on professorsList.
    /// </summary>
    private List<ProfessorLocal> professorsLocalList;
    private Dictionary<int,List<LessonLocal>> lessonsLocalList;

    private bool isReadProfessorLocal;

    /// <summary>
    /// Platform store sent with the download request. It stays none on any platform other than
    /// Android or iOS, and that makes LoadTeachers throw.
    /// </summary>
    private Store store;
    #endregion

    /// <summary>
    /// Pending single-row refresh: UpdateLesson sets it, and the "updateLesson" success branch
    /// reads it and then clears it.
    /// </summary>
    private LessonRowController lessonUpdateRow;
    private int lessonUpdateId;

    #region Initilization, Init
    /// <summary>
    /// Creates the collections before Start registers any connection, so the callbacks never see
    /// null lists, then picks the store and places the panels.
    /// </summary>
    private void Awake(){

        professorsList = new List<Professor>();
        lessonsList = new Dictionary<int,List<Lesson>>();

        professorsLocalList = new List<ProfessorLocal>();
        lessonsLocalList = new Dictionary<int,List<LessonLocal>>();

        currentSection = SceneSection.Teachers;
        currentTeacher = -1;

        store = Store.none;
        // Maps the platform name string: "Android" gives android, "iOS" gives ios, and any other
        // name keeps none.
        switch (AssetBundles.Utility.GetPlatformName()){
            case "Android":
                store = Store.android;
                break;
            case "iOS":
                store = Store.ios;
                break;
            default:
                store = Store.none;
                break;
        }
        InitLayout();
    }
    
    /// <summary>
    /// Shows the loading popup, hides both error labels and disables the retry buttons before
    /// queueing the download; only onConnectionError enables the buttons again.
    /// </summary>
    public void Start(){
        PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.Black, false);
        teachersErrorLabel.gameObject.SetActive(false);
        lessonsErrorLabel.gameObject.SetActive(false);
        teachersErrorBtn.interactable = false;
        lessonsErrorBtn.interactable = false;
        // The name given here is the key that onConnectionSuccess and onConnectionError switch on,
        // so the two must match.
        ConnectionManagerServer.Manager.addConnection("loadTeachers",this,LoadTeachers);
    }

    /// <summary>
    /// Parks the lessons panel 1.5 screen widths to the right and stores the opposite offset, so
    /// sliding the holder by it brings that panel to where the teachers panel started. For a 1080
    /// px wide screen the lessons panel sits at x = 1620 and sectionsOffset[1] is (-1620, 0).
    /// </summary>
    private void InitLayout(){
        sectionsOffset = new Vector2[2];

        sectionsOffset[0] = Vector2.zero;
        
        lessonsHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x*1.5f,0);

        sectionsOffset[1] = -lessonsHolderRt.anchoredPosition;
    }
    #endregion
    #region LocalAndServer
    /// <summary>
    /// Runs as the work step of both connections. With no store it throws before any request.
    /// Otherwise it fetches professors with their lessons for Lang.es and the current store, then
    /// builds the local mirror from the same list.
    /// </summary>
    private void LoadTeachers(){
        string trace = tracePrefix;
        if (store == Store.none){
            throw new Exception(tracePrefix + "Store set to [NONE]. This will cause errors when deploying to platforms");
        }
        trace = "with store [" + store.ToString() + "]";

            trace += " Loading teachers online async";
            professorsList = ConnectionHelper<UserHelper>.Instance.User.getProfessorsLessons(Lang.es, store);
            // The mirror is built from the unfiltered list, which is why LoadTeachersLessons later
            // removes invalid lessons from both lists.
            professorsLocalList = professorsList.ConvertAll(x => new ProfessorLocal(x));
    }

    //FUNCTION TO UPDATE LESSON
    public void UpdateLesson(LessonRowController _lessonRow, int _lessonId){
        lessonUpdateRow = _lessonRow;
        lessonUpdateId = _lessonId;
        ConnectionManagerServer.Manager.addConnection("updateLesson",this,LoadTeachers);
    }

    #endregion

    #region Load_Read
    //LOAD LESSONS OF THE TEACHERS
    private void LoadTeachersLessons(List<Professor> _professors){
        Debug.Log(tracePrefix+"Loading teachers' lessons.");
        lessonsList.Clear();

        
        foreach (Professor teacherReceived in _professors)
        {
            Professor professorAux = teacherReceived;
            List<Lesson> lessonsAux = new List<Lesson>();
            List<Lesson> lessonsNonValid = new List<Lesson>();
            foreach (Lesson lesson in professorAux.Lessons)
            {
                if (IsValidLesson(lesson)){
                    lessonsAux.Add(lesson);
                } else {
                    lessonsNonValid.Add(lesson);
                }
            }

            // Invalid lessons are removed in a second loop because removing from
            // professorAux.Lessons while the first foreach walks it would throw
            // InvalidOperationException.
            foreach (Lesson invalidLesson in lessonsNonValid){
                //Borramos la lección del profesor en la lista de profesores online
                professorsList.Find(x=>x.IdProfessor == professorAux.IdProfessor).Lessons.Remove(invalidLesson);
                //Borramos la lección del profesor en la lista de profesores local
                ProfessorLocal professorLocal = professorsLocalList.Find(x=>x.IdProfessor == professorAux.IdProfessor);
                // A missing local professor is skipped. When a local lesson is not found, Remove
                // is called with null, which returns false without throwing.
                if (professorLocal != null){
                    professorLocal.Lessons.Remove(
                        professorLocal.Lessons.Find(x=>x.IdLesson == invalidLesson.IdLesson)
                    );
                }
            }
            lessonsNonValid = null;
            
            lessonsList.Add(professorAux.IdProfessor,lessonsAux);
        }
    }

    /// <summary>
    /// A lesson is valid only if it has at least one asset bundle; a null or empty list counts as
    /// invalid. The method is public and static so other classes can apply the same rule.
    /// </summary>
    public static bool IsValidLesson(Lesson _lesson){
        if (_lesson.AssetBundles == null || _lesson.AssetBundles.Count == 0){
            return false;
        } else {
            return true;
        }
    }
    #endregion Load_Read

    #region Sections
    //FUNCTION to change between teachers/lessons (sections)
    public void SetSection(SceneSection _section, int _idTeacher){
        Debug.Log(tracePrefix + "SetSection() section [" + _section.ToString() + "] idTeacher [" + _idTeacher + "]");
        currentSection = _section;

        currentTeacher = _idTeacher;

        switch (_section){
            case SceneSection.Teachers:

                
                teachersHolderRt.gameObject.SetActive(true);
                lessonsHolderRt.gameObject.SetActive(false);

                // Looks the top bar up by its instantiated clone name each time; if no object has
                // that name, GetComponent is called on null and throws.
                GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().ForceTitle(string.Empty);

                // The tween runs for Values.Timing.changeSectionDuration with an OutSine ease; the
                // panels are already switched before it starts.
                sectionsHolderRt.DOAnchorPos(
                    sectionsOffset[Scenes.SceneData[SceneBridge.Lessons].SectionToInt(currentSection)], 
                    Values.Timing.changeSectionDuration, false).SetEase(Ease.OutSine);

                LoadSection(_section);
                
                break;

            case SceneSection.Lessons:

                DataStorage.gameDataSession.LessonTeacherId = _idTeacher;
                Dictionary<Lang,string> professorNameList = professorsList.Find(x=>x.IdProfessor == _idTeacher).Name;
                Lang language = Languages.LanguageToLang(DataStorage.gameSettings.Language);
                string professorname = string.Empty;
                // Uses the name for the current settings language and falls back to English; a
                // professor with neither key throws KeyNotFoundException.
                if (professorNameList.ContainsKey(language)){
                    professorname = professorNameList[language];
                }
                else{
                    professorname = professorNameList[Lang.en];
                }
                GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().ForceTitle(professorname.ToUpper());
                // The path is the name with spaces removed, so "Teacher Name" becomes
                // "TeacherName"; the title shows the name upper-cased with its spaces kept.
                DataStorage.gameDataSession.LessonTeacherPath = professorname.Replace(" ",string.Empty);

                teachersHolderRt.gameObject.SetActive(false);
                lessonsHolderRt.gameObject.SetActive(true);

                sectionsHolderRt.DOAnchorPos(
                    sectionsOffset[Scenes.SceneData[SceneBridge.Lessons].SectionToInt(currentSection)], 
                    Values.Timing.changeSectionDuration, false).SetEase(Ease.OutSine);

                LoadSection(_section);
                
            break;
        }
    }

    private void LoadSection(SceneSection _section){
        currentSection = _section;
        switch (_section){
            case SceneSection.Teachers:
                LoadTeachersRows();
            break;
            case SceneSection.Lessons:
                LoadLessonsRows();
            break;
        }
    }

    //Function to load rows teachers
    public void LoadTeachersRows(){
        foreach (Transform t in teachersVerticalList)
        {
            GameObject.Destroy(t.gameObject);
        }
        teachersVerticalList.DetachChildren();

        PrintTeachersRows();
    }
    //Function to load rows lessons
    public void LoadLessonsRows(){
        foreach (Transform t in lessonsVerticalList)
        {
            GameObject.Destroy(t.gameObject);
        }
        lessonsVerticalList.DetachChildren();

        PrintLessonsRows();
    }
    
    //Function that load the rows from list
    private void PrintTeachersRows(){

        GameObject rowTemplate = Resources.Load<GameObject>(Paths.prefabsFolder+"Learn/TeacherRow");
        GameObject go = null;

        int index = 0;
        foreach(Professor professor in professorsList){
           
            index ++;
            
            go = Instantiate(rowTemplate, new Vector3(0,0,0), transform.rotation) as GameObject;
            go.transform.SetParent(teachersVerticalList, false);
            go.name = "TeacherRow_" + professor.IdProfessor;
            go.GetComponent<TeacherRowController>().SetData(index,professor);
        }
    }
    /// <summary>
    /// Follows the same pattern for the current teacher's valid lessons.
    /// lessonsList[currentTeacher] throws KeyNotFoundException if currentTeacher is not a loaded
    /// professor id, such as the initial -1.
    /// </summary>
    private void PrintLessonsRows(){

        GameObject rowTemplate = Resources.Load<GameObject>(Paths.prefabsFolder+"Learn/LessonRowAnother");
        GameObject go = null;

        int index = 0;
        foreach(Lesson lesson in lessonsList[currentTeacher]){
           
            index ++;
            
            go = Instantiate(rowTemplate, new Vector3(0,0,0), transform.rotation) as GameObject;
            go.transform.SetParent(lessonsVerticalList, false);
            go.name = "LessonRow_" + lesson.IdLesson;
            go.GetComponent<LessonRowController>().SetData(index,lesson);
        }
    }
    #endregion

    #region Loadings
    /// <summary>
    /// Writes professorsLocalList with BinaryFormatter to teachless.bb under
    /// AssetBundleLoadManager.RootLocalURL, and File.Create replaces any earlier file. Failures are
    /// only logged, so the screen carries on without a saved copy.
    /// </summary>
    private void SaveTeachersLocal(){
        try{
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            FileStream file = File.Create (AssetBundleLoadManager.RootLocalURL + "teachless.bb");
            bf.Serialize(file, professorsLocalList);
            file.Close();
            Debug.Log(tracePrefix + "Saving teachers/lessons to -> "+ AssetBundleLoadManager.RootLocalURL + "teachless.bb");
        } catch (Exception e){
            Debug.Log(tracePrefix + "Error while saving teachers/lessons. \n"+e+" // "+e.InnerException);
        }
    }
    /// <summary>
    /// Reads the list back through LocalDataBinder. _deserializeExit is true only when the whole
    /// read completed, and on any exception professorsLocalList keeps its previous value.
    /// </summary>
    private void LoadTeachersLocal(out bool _deserializeExit){
        
        try{
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Binder = new LocalDataBinder();
            FileStream file = File.Open (AssetBundleLoadManager.RootLocalURL + "teachless.bb", FileMode.Open);
            professorsLocalList = (List<ProfessorLocal>) bf.Deserialize(file);
            file.Close();
            _deserializeExit = true;
            Debug.Log(tracePrefix + "Loading teachers/lessons from -> "+ AssetBundleLoadManager.RootLocalURL + "teachless.bb");
        }  catch (FileNotFoundException e){
            Debug.Log(tracePrefix + "Error while loading teachers/lessons. \n"+e+" // "+e.InnerException);
            _deserializeExit = false;
            
        }  catch (Exception e){
            Debug.Log(tracePrefix + "Error while loading teachers/lessons. \n"+e+" // "+e.InnerException);
            _deserializeExit = false;
        }
    }

    //Only lets the local teachers/lessons data types be read back from the file
    private sealed class LocalDataBinder : System.Runtime.Serialization.SerializationBinder {
        /// <summary>
        /// Resolves the type named by the stream and throws SerializationException when it cannot
        /// be found or fails IsAllowedType; that stops the read, and LoadTeachersLocal catches it.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName){
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowedType(type)){
                throw new System.Runtime.Serialization.SerializationException(tracePrefix + "Type not allowed in local data [" + typeName + "]");
            }
            return type;
        }

        /// <summary>
        /// Checks types recursively: arrays by their element type; primitives, string and the three
        /// local classes; enums from the ZentaRa.Model namespace; and generic types from
        /// System.Collections.Generic whose every type argument passes. For example,
        /// Dictionary&lt;Lang,string&gt; passes when Lang is an enum in ZentaRa.Model, while a
        /// non-generic collection type is rejected.
        /// </summary>
        private static bool IsAllowedType(Type _type){
            if (_type.IsArray){
                return IsAllowedType(_type.GetElementType());
            }
            if (_type.IsPrimitive || _type == typeof(string) || _type == typeof(ProfessorLocal) || _type == typeof(LessonLocal) || _type == typeof(AssetBundleBBLocal)){
                return true;
            }
            if (_type.IsEnum && _type.Namespace == "ZentaRa.Model"){
                return true;
            }
            if (_type.IsGenericType && _type.Namespace == "System.Collections.Generic"){
                foreach (Type argument in _type.GetGenericArguments()){
                    if (!IsAllowedType(argument)){
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
    #endregion
    
    #region Callbacks
    /// <summary>
    /// Handles the two named connections. After "loadTeachers" it filters lessons before saving, so
    /// the file holds only valid lessons, and before SetSection, so rows are built from the
    /// filtered lists. On first load that shows Teachers with teacher -1, as set in Awake.
    /// </summary>
    public void onConnectionSuccess(String functionName){
        switch (functionName){
            case "loadTeachers":
                PopupManager.Instance.HideLoading();
                LoadTeachersLessons(professorsList);
                //Write readed teachers/lessons in a local file
                SaveTeachersLocal();
                SetSection(currentSection, currentTeacher);
                teachersErrorLabel.gameObject.SetActive(false);
                teachersErrorBtn.interactable = false;
            break;
            case "updateLesson":
                LoadTeachersLessons(professorsList);
                SaveTeachersLocal();

                // Looks the lesson up again in the refreshed list and passes its 1-based position,
                // matching the numbering used by PrintLessonsRows; a lesson in third place gets
                // index 3.
                Lesson lesson = lessonsList[CurrentTeacher].Find(x=>x.IdLesson == lessonUpdateId);
                lessonUpdateRow.SetData(lessonsList[CurrentTeacher].IndexOf(lesson)+1,lesson);

                // Clears the pending request so a later update starts from a fresh row and id.
                lessonUpdateRow = null;
                lessonUpdateId = -1;

                PopupManager.Instance.HideLoading();
            break;
        }
    }
    /// <summary>
    /// Both connection names report through the teachers error label and enable the teachers retry
    /// button, and this includes a failed lesson update.
    /// </summary>
    public void onConnectionError(String functionName, Exception e){
        switch (functionName){
            case "loadTeachers":
                PopupManager.Instance.HideLoading();

                teachersErrorLabel.text = LocalizationManager.GetText("error.NotDataLoad") + "\n" + LocalizationManager.GetText("error.TapRetry");
                teachersErrorLabel.gameObject.SetActive(true);
                teachersErrorBtn.interactable = true;
            break;
            case "updateLesson":
                PopupManager.Instance.HideLoading();

                teachersErrorLabel.text = LocalizationManager.GetText("error.NotDataLoad") + "\n" + LocalizationManager.GetText("error.TapRetry");
                teachersErrorLabel.gameObject.SetActive(true);
                teachersErrorBtn.interactable = true;
            break;
        }
    }
    /// <summary>
    /// Reacts only to the names "loadTeachersRowsAsync" and "loadLessonsRowsAsync"; any other name,
    /// including the two registered in this class, does nothing here.
    /// </summary>
    public void showLoading(String functionName){
        switch (functionName){
            case "loadTeachersRowsAsync":
                teachersErrorLabel.gameObject.SetActive(false);
                PopupManager.Instance.ShowLoading(LoadingSize.Small,LoadingColor.White, false);
            break;
            case "loadLessonsRowsAsync":
                lessonsErrorLabel.gameObject.SetActive(false);
                PopupManager.Instance.ShowLoading(LoadingSize.Small,LoadingColor.White, false);
            break;
        }
    }
    /// <summary>
    /// Hides the popup for the same two names only.
    /// </summary>
    public void hideLoading(String functionName){
        switch (functionName){
            case "loadTeachersRowsAsync":
                PopupManager.Instance.HideLoading();
            break;
            case "loadLessonsRowsAsync":
                PopupManager.Instance.HideLoading();
            break;
        }
    }
    #endregion
}
