using System;
using System.Collections.Generic;
using ZentaRa.Model;
using Newtonsoft.Json.Linq;

namespace ZentaRa.Client
{
    [Serializable]
    /// <summary>
    /// Model for have the lessons in a field
    /// </summary>
    public class Lesson
    {

        /// <summary>
        /// JSON parser
        /// </summary>
        private JObject json;

        /// <summary>
        /// Status lesson
        /// </summary>
        private int status;

        /// <summary>
        /// Lesson idLesson
        /// </summary>
        private int idLesson;

        /// <summary>
        /// Lesson Professor
        /// </summary>
        private int idProfessor;

        /// <summary>
        /// Lesson Level
        /// </summary>
        private LevelLesson level;

        /// <summary>
        /// Lesson AssetBudle
        /// </summary>
        private List<AssetBundleBB> assetBundles;

        /// <summary>
        /// Lesson StoreCode
        /// </summary>
        private string storeCode;

        /// <summary>
        /// Lesson Duration
        /// </summary>
        private int duration;

        /// <summary>
        /// Lesson Description
        /// </summary>
        private Dictionary<Lang, string> description;

        /// <summary>
        /// Lesson system
        /// </summary>
        private SystemsBidding system;

        /// <summary>
        /// Check if it is buyed
        /// </summary>
        private bool buyed;

        /// <summary>
        /// Lesson available OS
        /// </summary>
        private List <Store> availableOS;

        /// <summary>
        /// Lesson available Langs
        /// </summary>
        private List <Lang> availableLang;
      

        /// <summary>
        /// Lesson constructor
        /// </summary>
        /// <param name="json"></param>
        public Lesson(JObject json)
        {
            this.json = json;
            this.status = -1;
            this.idLesson = -1;
            this.idProfessor = -1;
            this.assetBundles = null;
            this.storeCode = null;
            this.duration = -1;
            this.description = null;

            // level and system are left at their enum defaults until the combined loader succeeds.
            this.buyed = false;

            this.availableOS = null;
            this.availableLang = null;
        }

        /* 
        * Load data
        */

        /// <summary>
        /// Load the status of the lesson
        /// </summary>
        private void loadStatus()
        {
            if (status == -1)
            {
                try
                {
                    status = int.Parse((string)json["status"]);
                }
                catch
                {
                    status = -1;
                }
            }
        }

        /// <summary>
        /// Load the id, the level, the system and the buyed flag of the lesson
        /// </summary>
        private void loadIdLessonLevelSystemBuyed()
        {
            // All four fields hang on idLesson: if any parse fails, idLesson falls back to -1
            // while fields set before the failure keep their values.
            if (idLesson == -1)
            {
                try
                {
                    idLesson = int.Parse((string)json["id_lesson"]);
                    // Enum.Parse is case-sensitive here, so the server text must match the member
                    // name exactly or a number.
                    level = (LevelLesson)Enum.Parse(typeof(LevelLesson), (string)json["level"]);
                    system = (SystemsBidding)Enum.Parse(typeof(SystemsBidding), (string)json["system"]);
                    // bool.Parse accepts only "true" or "false", in any letter case; "1" or "0"
                    // throws and resets idLesson.
                    buyed = bool.Parse((string)json["buyed"]);
                }
                catch
                {
                    // Only idLesson is reset, so Level or Buyed can show values from a partly
                    // successful attempt, and the next access retries all four.
                    idLesson = -1;
                }
            }
        }

        /// <summary>
        /// Load the id professor of the lesson
        /// </summary>
        private void loadIdProfessor()
        {
            if (idProfessor == -1)
            {
                try
                {
                    idProfessor = int.Parse((string)json["id_professor"]);
                }
                catch
                {
                    idProfessor = -1;
                }
            }
        }

        /// <summary>
        /// Load the asset budles of the lesson
        /// </summary>
        private void loadAssetBundles()
        {
            if (assetBundles == null)
            {
                try
                {
                    assetBundles = JsonParser.JArrayToAssetBundlesBB((JArray)json["assetbundles"]);
                }
                catch
                {
                    assetBundles = null;
                }
            }
        }

        /// <summary>
        /// Load the store code of the lesson
        /// </summary>
        private void loadStoreCode()
        {
            if (storeCode == null)
            {
                try
                {
                    // A missing key casts to null, so the store code is looked up again on each
                    // access.
                    storeCode = (string)json["storecode"];
                }
                catch
                {
                    storeCode = null;
                }
            }
        }

        /// <summary>
        /// Load the duration of the lesson
        /// </summary>
        private void loadDuration()
        {
            if (duration == -1)
            {
                try
                {
                    duration = int.Parse((string)json["duration"]);
                }
                catch
                {
                    duration = -1;
                }
            }
        }

        /// <summary>
        /// Load the description of the lesson
        /// </summary>
        private void loadDescription()
        {
            if (description == null)
            {
                // Nothing is parsed here, so Description always returns null.
                try
                {

                }
                catch
                {
                    description = null;
                }
            }
        }

        /// <summary>
        /// Load the OS available of the lesson
        /// </summary>
        private void loadAvailableOS()
        {
            if (availableOS == null)
            {
                try
                {
                    // Any conversion failure leaves null, and the next access tries again.
                    availableOS = JsonParser.JArrayToOS((JArray) json["available_os"]);
                }
                catch
                {
                    availableOS = null;
                }
            }
        }

        /// <summary>
        /// Load the langs available of the lesson
        /// </summary>
        private void loadAvailableLang()
        {
            if (availableLang == null)
            {
                try
                {
                    // Like the OS list, this stays null while "available_langs" is missing or
                    // fails to convert.
                    availableLang = JsonParser.JArrayToLang((JArray)json["available_langs"]);
                }
                catch
                {
                    availableLang = null;
                }
            }
        }

        /* 
       * Accessors
       */

        /// <summary>
        /// Accessor to the status
        /// </summary>
        public int Status
        {
            get
            {
                loadStatus();
                return status;
            }
        }

        /// <summary>
        /// Accessor to the id lesson
        /// </summary>
        public int IdLesson
        {
            get
            {
                loadIdLessonLevelSystemBuyed();
                return idLesson;
            }
        }

        /// <summary>
        /// Accessor to the level
        /// </summary>
        public LevelLesson Level
        {
            get
            {
                loadIdLessonLevelSystemBuyed();
                return level;
            }
        }

        /// <summary>
        /// Accessor to the natural system
        /// </summary>
        public SystemsBidding System
        {
            get
            {
                loadIdLessonLevelSystemBuyed();
                return system;
            }
        }

        /// <summary>
        /// Accessor to the buyed
        /// </summary>
        public bool Buyed
        {
            get
            {
                loadIdLessonLevelSystemBuyed();
                return buyed;
            }
        }

        /// <summary>
        /// Accessor to the id professor
        /// </summary>
        public int IdProfessor
        {
            get
            {
                loadIdProfessor();
                return idProfessor;
            }
        }


        /// <summary>
        /// Accessor to the assetbundles
        /// </summary>
        public List<AssetBundleBB> AssetBundles
        {
            get
            {
                loadAssetBundles();
                return assetBundles;
            }
        }

        /// <summary>
        /// Accessor to the storecode
        /// </summary>
        public String StoreCode
        {
            get
            {
                loadStoreCode();
                return storeCode;
            }
        }

        /// <summary>
        /// Accessor to the duration
        /// </summary>
        public int Duration
        {
            get
            {
                loadDuration();
                return duration;
            }
        }

        /// <summary>
        /// Accessor to the description
        /// </summary>
        public Dictionary<Lang, string> Description
        {
            get
            {
                loadDescription();
                return description;
            }
        }

        /// <summary>
        /// Accessor to the available OS
        /// </summary>
        public List <Store> AvailableOS
        {
            get
            {
                loadAvailableOS();
                return availableOS;
            }
        }

        /// <summary>
        /// Accessor to the available langs
        /// </summary>
        public List<Lang> AvailableLang
        {
            get
            {
                loadAvailableLang();
                return availableLang;
            }
        }
    }
}
