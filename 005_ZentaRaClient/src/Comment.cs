using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using ZentaRa.Model;


namespace ZentaRa.Client
{
    /// <summary>
    /// Comments returned in a query like getComments
    /// </summary>
    public class Comment
    {
        /// <summary>
        /// JObject to obtain the comment variables
        /// </summary>
        private JObject json;

        /// <summary>
        /// User owner of the comment
        /// Needs to removeComment or reportComment
        /// </summary>
        private User user;


        // Comment items

        private int idComment;
        private string message;
        private UserInfo publisher;
        private int idDeal;
        private bool checkDate;
        private DateTime datePublished;
        private List <UserInfo > mentions;



        /// <summary>
        /// Owner user of the commentary
        /// Need a user tho removeComment and reportComment
        /// </summary>
        /// <param name="json"></param>
        /// <param name="user"></param>
        public Comment(JObject json, User user)
        {
            this.json = json;
            this.user = user;
            this.idComment = -1;
            this.message = null;
            this.publisher = null;
            this.idDeal = -1;
            this.checkDate = false;
            this.datePublished = DateTime.Now;
            this.mentions = null;
        }



        /// <summary>
        /// Load the id_comment
        /// </summary>
        private void loadIdComment()
        {
            // -1 marks the id as not yet read, so a reply whose id really is -1 is parsed again on
            // every access.
            if (idComment == -1)
            {
                // Throws if "id_comment" is absent or not an integer; nothing is cached then, so
                // the next access tries again.
                idComment = int.Parse(json["id_comment"].ToString());
            }
        }

        /// <summary>
        /// Load the comment
        /// </summary>
        private void loadMessage()
        {
            if (message == null)
            {
                message = json["comment"].ToString();
            }
        }

        /// <summary>
        /// Load the publisher
        /// </summary>
        private void loadPublisher()
        {
            if (publisher == null)
            {
                // The author object is turned into text and parsed again, so "author" must hold a
                // JSON object, not a string or null.
                publisher = JsonParser.parseUserInfo(JObject.Parse(json["author"].ToString()));
            }
        }

        /// <summary>
        /// Load the id deal
        /// </summary>
        private void loadIdDeal()
        {
            if (idDeal == -1)
            {
                idDeal = int.Parse(json["id_deal"].ToString());
            }
        }

        /// <summary>
        /// Load the date published
        /// </summary>
        private void loadDatePublished()
        {
            // A separate flag is needed because no DateTime value can stand for "not loaded"; the
            // constructor's DateTime.Now is only a placeholder.
            if (checkDate == false)
            {
                // Parsed with the current culture, so a date such as 03/04 can be read as March or
                // April depending on the device settings.
                datePublished = DateTime.Parse(json["date"].ToString());
                checkDate = true;
            }
        }

        /// <summary>
        /// Load mentions from a comment
        /// </summary>
        private void loadMentions()
        {
            if (mentions == null)
            {
                // The list is assigned before the loop, so if one mention fails to parse, the
                // half-filled list stays cached and is never reloaded.
                mentions = new List<UserInfo>();
                foreach (JToken part in JArray.Parse(json["mentions"].ToString()))
                {
                    mentions.Add(new UserInfo(JObject.Parse(part.ToString())));
                }
            }
        }
        


        /// <summary>
        /// Unpublish the comment
        /// Only if the owner is the User
        /// </summary>
        /// <returns>
        /// Success message
        /// </returns>
        public ServerResponse removeComment()
        {
            loadIdComment();
            loadPublisher();

            // Both sides must load the publisher first; a comment by someone else is refused here
            // before any server call is made.
            if (user.getInfo().UserID == publisher.UserID)
            {
                return APIZentaRa.removeComment(idComment, user, string.Empty);
            }
            else
            {
                // The refusal is raised locally with a 401 code, so callers handle it the same way
                // as a server rejection.
                throw new ServerException(401, "Unauthorized");
            }
        }

        /// <summary>
        /// Report comment as abuse
        /// By the userInfo
        /// </summary>
        /// <returns>
        /// Success message
        /// </returns>
        public ServerResponse reportComment()
        {
            loadIdComment();

            // Any user may report a comment; unlike removal, no check is made on the publisher.
            return APIZentaRa.reportAbuse(idComment, user, string.Empty);
        }



        /*  
        * Accessors
        */

        /// <summary>
        /// Return the idComment
        /// </summary>
        public int IdComment
        {
            get
            {
                loadIdComment();
                return idComment;
            }
        }

        /// <summary>
        /// Return the comment
        /// </summary>
        public string Message
        {
            get
            {
                loadMessage();
                return message;
            }
        }

        /// <summary>
        /// Return the publisher
        /// </summary>
        public UserInfo Publisher
        {
            get
            {
                loadPublisher();
                return publisher;
            }
        }

        /// <summary>
        /// Return id deal
        /// </summary>
        public int IdDeal
        {
            get
            {
                loadIdDeal();
                return idDeal;
            }
        }

        /// <summary>
        /// Return the date published
        /// </summary>
        public DateTime DatePublished
        {
            get
            {
                loadDatePublished();
                return datePublished;
            }
        }

        /// <summary>
        /// Return the mentions
        /// </summary>
        public List<UserInfo> Mentions
        {
            get
            {
                loadMentions();
                return mentions;
            }
        }
    }
}
