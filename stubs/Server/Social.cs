// Stand-in for the game's server (not rebuilt): comments on deals, their abuse reports, and
// notifications with their read flags.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace ZentaRa.Server
{
    class CommentRecord
    {
        public int Id;
        public DealRecord Deal;
        public Account Author;
        public string Text;
        public DateTime Date;
        public List<Account> Mentions;
        public HashSet<Account> ReportedBy = new HashSet<Account>();
    }

    class NotificationRecord
    {
        public int Id, Type;
        public Account User;
        public string Title, Message;
        public DateTime Date;
        public bool Read;
    }

    public partial class GameServer
    {
        // The client lists only the notices of a deal, type 16 (mentioned) and 17 (new message), whose message ends in
        // ":" and the deal's id (NotificationsHelper.IntIdToNotificationType, NotificationRowLogic.SetAction).
        const int Mention = 16;
        readonly List<CommentRecord> comments = new List<CommentRecord>();
        readonly List<NotificationRecord> notifications = new List<NotificationRecord>();

        void notify(Account user, int type, string title, string message)
        {
            notifications.Add(new NotificationRecord { Id = newId(), Type = type, User = user, Title = title, Message = message, Date = DateTime.Now });
        }

        /// <summary>A comment the caller has reported is no longer shown to the caller.</summary>
        JsonNode wall(Account me, DealRecord deal)
        {
            return new JsonArray(comments.Where(c => c.Deal == deal && !c.ReportedBy.Contains(me)).Select(c => (JsonNode)new JsonObject
            {
                ["id_comment"] = c.Id, ["comment"] = c.Text, ["author"] = userJson(c.Author, me), ["id_deal"] = deal.Id, ["date"] = date(c.Date),
                ["mentions"] = new JsonArray(c.Mentions.Select(m => (JsonNode)userJson(m, me)).ToArray())
            }).ToArray());
        }

        /// <summary>Every @nickname in the text is a mention, and the player named is notified.</summary>
        JsonNode publish(Account me, DealRecord deal, string text)
        {
            if (string.IsNullOrWhiteSpace(text)) throw new ApiError(400, "comment is empty");
            List<Account> mentions = accounts.Where(a => text.Split(' ', ',', '.', '!', '?').Contains("@" + a.Nickname)).ToList();
            comments.Add(new CommentRecord { Id = newId(), Deal = deal, Author = me, Text = text, Date = DateTime.Now, Mentions = mentions });
            foreach (Account a in mentions)
                notify(a, Mention, "Mentioned", me.Nickname + " mentioned you on deal:" + deal.Id);
            return ok("comment published");
        }

        CommentRecord comment(int id)
        {
            CommentRecord c = comments.Find(x => x.Id == id);
            if (c == null) throw new ApiError(404, "unknown comment");
            return c;
        }

        JsonNode deleteComment(Account me, int id)
        {
            CommentRecord c = comment(id);
            if (c.Author != me) throw new ApiError(401, "Unauthorized");
            comments.Remove(c);
            return ok("comment deleted");
        }

        JsonNode report(Account me, int id)
        {
            CommentRecord c = comment(id);
            if (c.Author == me) throw new ApiError(400, "you cannot report your own comment");
            c.ReportedBy.Add(me);
            return ok("comment reported");
        }

        JsonNode notificationsOf(Account me, bool unreadOnly)
        {
            return new JsonArray(notifications.Where(n => n.User == me && !(unreadOnly && n.Read)).Select(n => (JsonNode)new JsonObject
            {
                ["id_notification"] = n.Id, ["id_notification_type"] = n.Type, ["title"] = n.Title, ["message"] = n.Message,
                ["popup"] = false, ["email"] = false, ["date"] = date(n.Date)
            }).ToArray());
        }

        JsonNode readNotification(Account me, int id)
        {
            NotificationRecord n = notifications.Find(x => x.Id == id && x.User == me);
            if (n == null) throw new ApiError(404, "unknown notification");
            n.Read = true;
            return ok("notification read");
        }
    }
}
