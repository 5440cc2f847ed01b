using System;
using ZentaRa.Model;
using Newtonsoft.Json.Linq;

namespace ZentaRa.Client
{
     [Serializable]
    /// <summary>
    /// AssetBundle of a lesson
    /// </summary>
    public class AssetBundleBB
    {
        /// <summary>
        /// JSON parser
        /// </summary>
        private JObject json;

        /// <summary>
        ///  AssetBundle id
        /// </summary>
        private int idAssetBundle;

        /// <summary>
        ///  AssetBundle name
        /// </summary>
        private String name;

        /// <summary>
        /// AssetBundle language
        /// </summary>
        private Lang language;

        /// <summary>
        /// AssetBundle version
        /// </summary>
        private int version;

        /// <summary>
        /// AssetBundle path
        /// </summary>
        private string path;

        /// <summary>
        /// AssetBundle OS
        /// </summary>
        private Store os;

        /// <summary>
        /// AssetBundle description
        /// </summary>
        private string description;

        /// <summary>
        /// Initialize the asset bundle
        /// </summary>
        /// <param name="json"></param>
        public AssetBundleBB(JObject json)
        {
            // language and os are not set here and keep their enum defaults until
            // loadVersionLangOS succeeds.
            this.json = json;
            this.idAssetBundle = -1;
            this.name = null;
            this.version = -1;
            this.path = null;
            this.description = null;
        }
     
        /// <summary>
        /// Load the idAssetBundle
        /// </summary>
        private void loadIdAssetBundle()
        {
            if (idAssetBundle == -1)
            {
                try
                {
                    // A missing or non-integer id keeps -1, so each access retries the parse.
                    idAssetBundle = int.Parse((string)json["id_assetbundle"]);
                }
                catch
                {
                    idAssetBundle = -1;
                }
            }
        }

        /// <summary>
        /// Load the name
        /// </summary>
        private void loadName()
        {
            if (name == null)
            {
                try
                {
                    name = (string)json["name"];
                }
                catch
                {
                    name = null;
                }
            }
        }

        /// <summary>
        /// Load the version, the language and the OS
        /// </summary>
        private void loadVersionLangOS()
        {
            // version is the only marker for the three fields; -1 means none of them has been
            // loaded.
            if (version == -1)
            {
                try
                {
                    // Parsed first, so a good version stays even if the language or OS parse below
                    // fails; later accesses then see the version as loaded and never retry
                    // language or OS.
                    version = int.Parse((string)json["version"]);
                    // The language text is lowercased first, so the Lang member names must be
                    // lowercase for this to match.
                    language = (Lang)Enum.Parse(typeof(Lang), ((string)json["language"]).ToLower());
                    // No lowercasing here: the OS text must match the Store names exactly.
                    os = (Store)Enum.Parse(typeof(Store), (string)json["os"]);
                }
                catch
                {
                    // Reset so a failed language or OS parse before the version is set is retried
                    // on the next access.
                    version = -1;
                }
            }
        }

        /// <summary>
        /// Load the path
        /// </summary>
        private void loadPath()
        {
            if (path == null)
            {
                try
                {
                    // Casting a missing key gives null and no exception, so the path is simply
                    // looked up again next time.
                    path = (string)json["path"];
                }
                catch
                {
                    path = null;
                }
            }
        }

        /// <summary>
        /// Load the description
        /// </summary>
        private void loadDescription()
        {
            if (description == null)
            {
                try
                {
                    description = (string)json["description"];
                }
                catch
                {
                    description = null;
                }
            }
        }

        /* 
         * Accessors
         */

        /// <summary>
        /// Return the idAssetBundle
        /// </summary>
        public int IdAssetBundle
        {
            get
            {
                loadIdAssetBundle();
                return idAssetBundle;
            }
        }

        /// <summary>
        /// Return the name
        /// </summary>
        public String Name
        {
            get
            {
                loadName();
                return name;
            }
        }

        /// <summary>
        /// Return the version
        /// </summary>
        public int Version
        {
            get
            {
                loadVersionLangOS();
                return version;
            }
        }

        /// <summary>
        /// Return the language
        /// </summary>
        public Lang Language
        {
            get
            {
                loadVersionLangOS();
                return language;
            }
        }

        /// <summary>
        /// Return the OS
        /// </summary>
        public Store OS
        {
            get
            {
                loadVersionLangOS();
                return os;
            }
        }

        /// <summary>
        /// Return the path
        /// </summary>
        public string Path
        {
            get
            {
                loadPath();
                return path;
            }
        }

        /// <summary>
        /// Return the description
        /// </summary>
        public string Description
        {
            get
            {
                loadDescription();
                return description;
            }
        }
    }
}
