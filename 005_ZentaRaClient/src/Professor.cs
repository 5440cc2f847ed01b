using System;
using System.Collections.Generic;
using ZentaRa.Model;
using Newtonsoft.Json.Linq;

namespace ZentaRa.Client
{
    [Serializable]
    /// <summary>
    /// Model for have the Professor in a field
    /// </summary>
    public class Professor
    {
        /// <summary>
        /// JSON parser
        /// </summary>
        private JObject json;

        /// <summary>
        /// Status professor
        /// </summary>
        private int status;

        /// <summary>
        /// IdProfessor
        /// </summary>
        private int idProfessor;

        /// <summary>
        /// Name of the professor
        /// </summary>
        private Dictionary<Lang, string> name;

        /// <summary>
        /// Lessons of the professor
        /// </summary>
        private List<Lesson> lessons;

        /// <summary>
        /// Description of the professor
        /// </summary>
        private Dictionary<Lang, string> description;

        /// <summary>
        /// Initialize the elements of the Professor
        /// </summary>
        /// <param name="json"></param>
        public Professor(JObject json)
        {
            this.json = json;
            this.status = -1;
            this.idProfessor = -1;
            this.name = null;
            this.lessons = null;
            this.description = null;
        }

        /// <summary>
        /// Load the status of the professor
        /// </summary>
        private void loadStatus()
        {
            // -1 doubles as "not loaded" and "failed to parse", so a missing or bad status is
            // looked up again on every access.
            if (status == -1)
            {
                try
                {
                    // The cast expects a string token; a missing key gives null and int.Parse
                    // throws, which lands in the catch below.
                    status = int.Parse((string)json["status"]);
                }
                catch
                {
                    status = -1;
                }
            }
        }

        /// <summary>
        /// Load the id of the professor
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
        /// Load the dictionary of the names in each lang
        /// </summary>
        private void loadName()
        {
            if (name == null)
            {
                try
                {
                    // The cast throws if "name" is not an object, and the catch leaves null, so
                    // callers must allow for a null dictionary.
                    name = JsonParser.JObjectToDicLang((JObject)json["name"]);
                }
                catch
                {
                    name = null;
                }
            }
        }

        /// <summary>
        /// Load the description of the professor in each lang
        /// </summary>
        private void loadDescription()
        {
            if (description == null)
            {
                try
                {
                    description = JsonParser.JObjectToDicLang((JObject)json["description"]);
                }
                catch
                {
                    description = null;
                }
            }
        }

        /// <summary>
        /// Load the lessons of the professor
        /// </summary>
        private void loadLessons()
        {
            if (lessons == null)
            {
                try
                {
                    // Lessons are built only when the whole array converts; any failure leaves
                    // null rather than a partial list.
                    lessons = JsonParser.JArrayToLessons((JArray)json["lessons"]);
                }
                catch
                {
                    lessons = null;
                }
            }
        }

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
        /// Accessor to the names
        /// </summary>
        public Dictionary<Lang, string> Name
        {
            get
            {
                loadName();
                return name;
            }
        }

        /// <summary>
        /// Accessor to the lessons
        /// </summary>
        public List<Lesson> Lessons
        {
            get
            {
                loadLessons();
                return lessons;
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
    }
}
