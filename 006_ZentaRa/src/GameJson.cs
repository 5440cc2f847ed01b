/*
 * Holds serializable mirrors of the client Professor, Lesson and AssetBundleBB objects as a
 * three-level tree: a ProfessorLocal owns a list of LessonLocal, and each LessonLocal owns a list
 * of AssetBundleBBLocal. Each constructor only calls its Copy method, which reads the fields off
 * the client object and wraps each nested child in a new local object. Fields have getters only,
 * but the returned lists and dictionaries are the live collections, and LessonsLogic removes
 * lessons through ProfessorLocal.Lessons. LessonsLogic converts downloaded professors into this
 * tree and writes the list to disk with BinaryFormatter, which is why all three classes carry
 * [System.Serializable].
 */
using UnityEngine;
using System.Collections.Generic;
using ZentaRa.Model;

/// <summary>
/// BinaryFormatter writes the private fields, not the properties, so every field type here must
/// itself be serializable for a save to succeed.
/// </summary>
[System.Serializable]
public class ProfessorLocal
{
    //Campos perteneciemtes a los datos de la clase Professor
    private int idProfessor;
    /// <summary>
    /// Name and description are keyed by language; callers fall back to Lang.en when the current
    /// language has no entry.
    /// </summary>
    private Dictionary<Lang,string> name;
    private Dictionary<Lang,string> description;
    private List<LessonLocal> lessons;

    public ProfessorLocal(ZentaRa.Client.Professor _professor)
    {
        CopyProfessor(_professor);
    }

    #region GetSet
    public int IdProfessor{
        get { return idProfessor; }
    }
    public Dictionary<Lang,string> Name{
        get { return name; }
    }
    public List<LessonLocal> Lessons{
        get { return lessons; }
    }
    public Dictionary<Lang,string> Description{
        get { return description; }
    }
    #endregion

    /// <summary>
    /// Overwrites every field from _professor. The lessons list is rebuilt rather than appended to,
    /// so calling this again on the same object drops the earlier LessonLocal entries. A null
    /// _professor or a null Lessons collection throws NullReferenceException.
    /// </summary>
    public void CopyProfessor(ZentaRa.Client.Professor _professor)
    {
        description = _professor.Description;
        idProfessor = _professor.IdProfessor;
        lessons = new List<LessonLocal>();
        foreach (ZentaRa.Client.Lesson lesson in _professor.Lessons){
            lessons.Add(new LessonLocal(lesson));
        }
        // Name and description hold whatever dictionary the client getters return, with no
        // per-entry copy made here; only lessons get new wrapper objects.
        name = _professor.Name;
    }
    /// <summary>
    /// Builds a multi-line dump for logging. Each lesson's text is prefixed by a newline and a tab,
    /// so two lessons give "Lessons=\n\t&lt;first&gt;\n\t&lt;second&gt;". Only the first line of
    /// each lesson is indented, because LessonLocal.ToString itself spans several lines.
    /// </summary>
    public override string ToString()
    {
        string lessonsString = "";
        foreach(LessonLocal lesson in lessons){
            lessonsString = lessonsString + "\n\t"+lesson.ToString();
        }
        string stringSalida = "IdProfessor= " + idProfessor + 
                            "\nName= " + name +
                            "\nLessons=" + lessonsString + 
                            "\nDescription= " + description;
        return stringSalida;
    }               

}

/// <summary>
/// Mirror of one client Lesson; it must stay serializable because it is written as part of the
/// professor list.
/// </summary>
[System.Serializable]
public class LessonLocal
{
    //Campos perteneciemtes a los datos de la clase Lesson
    private int idLesson;
    private int idProfessor;
    private string storeCode;
    private List<Lang> availableLang;
    private List<Store> availableOS;
    private SystemsBidding system;
    private LevelLesson level;
    private int duration;
    private Dictionary<Lang,string> description;
    private List<AssetBundleBBLocal> assetBundles;
    private bool buyed;

    public LessonLocal(ZentaRa.Client.Lesson _lesson){
        CopyLesson(_lesson);
    }

    #region GetSet
    public int IdLesson{
        get { return idLesson; }
    }
    public int IdProfessor{
        get { return idProfessor; }
    }
    public string StoreCode{
        get { return storeCode; }
    }
    public List<Lang> AvailableLang{
        get { return availableLang; }
    }
    public List<Store> AvailableOS{
        get { return availableOS; }
    }
    public SystemsBidding System{
        get { return system; }
    }
    public LevelLesson Level{
        get { return level; }
    }
    public int Duration{
        get { return duration; }
    }
    public Dictionary<Lang,string> Description{
        get { return description; }
    }
    public List<AssetBundleBBLocal> AssetBundles{
        get { return assetBundles; }
    }
    public bool Buyed{
        get { return buyed; }
    }
    #endregion

    /// <summary>
    /// Copies the scalar and enum fields directly and takes the language and store lists as given.
    /// It rebuilds assetBundles from scratch by wrapping each client bundle, so a null AssetBundles
    /// collection throws in the foreach.
    /// </summary>
    public void CopyLesson(ZentaRa.Client.Lesson _lesson){
        idLesson = _lesson.IdLesson;
        idProfessor = _lesson.IdProfessor;
        storeCode = _lesson.StoreCode;
        availableLang = _lesson.AvailableLang;
        availableOS = _lesson.AvailableOS;
        system = _lesson.System;
        level = _lesson.Level;
        duration = _lesson.Duration;
        description = _lesson.Description;
        assetBundles = new List<AssetBundleBBLocal>();
        foreach (ZentaRa.Client.AssetBundleBB asset in _lesson.AssetBundles){
            assetBundles.Add(new AssetBundleBBLocal(asset));
        }
        buyed = _lesson.Buyed;
    }
    /// <summary>
    /// Appends the asset bundle block straight after the Description line with no label, with each
    /// bundle starting on a new tab-indented line, and ends with the Buyed flag.
    /// </summary>
    public override string ToString()
    {
        string assetBundlesString = "";
        foreach(AssetBundleBBLocal asset in assetBundles){
            assetBundlesString = assetBundlesString + "\n\t"+asset.ToString();
        }
        string stringSalida = "IdLesson= " + idLesson + 
                            "\nIdProfessor= " + idProfessor +
                            "\nStoreCode= " + storeCode +
                            "\nSystem= " + system.ToString() +
                            "\nLevel= " + level.ToString() + 
                            "\nDuration= " + duration +
                            "\nDescription= " + description +
                            assetBundlesString +
                            "\nBuyed= "+buyed;
        return stringSalida;
    }   

}
/// <summary>
/// Leaf of the tree: it holds plain values only and no nested collections, so its copy is a
/// straight field-by-field assignment.
/// </summary>
[System.Serializable]
public class AssetBundleBBLocal
{
    //Campos pertenecientes a los datos de la clase AssetBundleBB
    private int idAssetBundle;
    private string name;
    private string description;
    private Lang language;
    private Store os;
    private string path;
    private int version;

    public AssetBundleBBLocal(ZentaRa.Client.AssetBundleBB _assetBundle){
        CopyAssetBundleBB(_assetBundle);
    }

    #region GetSet
    public int IdAssetBundle{
        get { return idAssetBundle; }
    }
    public string Name{
        get { return name; }
    }
    public string Description{
        get { return description; }
    }
    public Lang Language{
        get { return language; }
    }
    public Store OS{
        get { return os; }
    }
    public string Path{
        get { return path; }
    }
    public int Version{
        get { return version; }
    }
    #endregion
    
    /// <summary>
    /// Reads all seven fields from the client bundle without checking them, so empty names or paths
    /// are kept as they are.
    /// </summary>
    public void CopyAssetBundleBB(ZentaRa.Client.AssetBundleBB _assetBundle){
        idAssetBundle = _assetBundle.IdAssetBundle;
        name = _assetBundle.Name;
        description = _assetBundle.Description;
        language = _assetBundle.Language;
        os = _assetBundle.OS;
        path = _assetBundle.Path;
        version = _assetBundle.Version;
    }
    /// <summary>
    /// Prints one line per field in declaration order, with the enum fields shown through their
    /// ToString names.
    /// </summary>
    public override string ToString(){

        string stringSalida = "IdAssetBundle= " + idAssetBundle + 
                            "\nName= " + name + 
                            "\nDescription= " + description + 
                            "\nLanguage= " + language.ToString() + 
                            "\nOS= " + os.ToString() + 
                            "\nPath= " + path + 
                            "\nVersion= " + version;
        return stringSalida;
    }   

}
