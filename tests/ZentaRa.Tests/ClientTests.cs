/*
 * Checks the client's data paths that need no server: deals decrypted from PGP text or taken as
 * plain PBN, result files encrypted for the server, profile and bidding preferences turned into
 * JSON and back, and error replies turned into ServerException kinds. Crypto is switched between
 * the game's key pair and the server's pair with setPaths, so one side encrypts what the other
 * decrypts. Each test sets the keys it needs before it uses Crypto.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;
using ZentaRa.Bidding;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Client;
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Tests
{
    // Crypto is one instance for the whole program; tests that set its keys share this collection.
    [Collection("Crypto")]
    public class ClientTests
    {
        /// <summary>
        /// One deal in PBN: after "N:" the hands run North, East, South, West, each with suits from
        /// spades to clubs, so West's "5.7654.8765.7654" holds 1+4+4+4 = 13 cards.
        /// </summary>
        const string PBN = "N:AKQ2.K32.432.A32 JT98.QJT.AKQ.KQJ 7643.A98.JT9.T98 5.7654.8765.7654";

        /// <summary>
        /// Returns a key file's text, taken from the repository root, since setPaths takes the key
        /// text and not a path.
        /// </summary>
        static string Key(string path) => File.ReadAllText(Path.Combine(Repository.Root, path));

        /// <summary>
        /// A new folder on every call, so the output files of one test never meet another's.
        /// </summary>
        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "zr-client-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // As SplashLogic does: the key files' text and the app's data folder.
        static void SetGameKeys(string dir) =>
            Crypto.getInstance().setPaths(Key("006_ZentaRa/StreamingAssets/keys/private.asc"), Key("006_ZentaRa/StreamingAssets/keys/publicServer.asc"), dir);

        /// <summary>
        /// The reverse pair: the server's private key and the game's public key. What Crypto
        /// encrypts with these keys, the game's keys decrypt, and the other way round.
        /// </summary>
        static void SetServerKeys(string dir) =>
            Crypto.getInstance().setPaths(Key("stubs/Server/keys/privateServer.asc"), Key("stubs/Server/keys/publicGame.asc"), dir);

        [Theory]
        [InlineData(true)]
        [InlineData(false)] // a deal asked for unencrypted
        public void DealHandsComeThroughDecryption(bool encrypted)
        {
            string dir = TempDir();
            string deal = PBN;
            // Encrypting with the server's keys gives text the game can read, and the armoured
            // file text then takes the PBN's place in the deal field.
            if (encrypted)
            {
                SetServerKeys(dir);
                Crypto.getInstance().EncryptPgpData(PBN, "deal.asc");
                deal = File.ReadAllText(Path.Combine(dir, "deal.asc"));
            }
            // The game's keys must be set before the Deal is built, because it decrypts the deal
            // text there; in the plain case the raw PBN must give the same hands.
            SetGameKeys(dir);
            JObject json = new JObject { ["id"] = 502, ["id_game"] = 301, ["deal"] = deal, ["vulnerable"] = "None", ["dealer"] = "E" };

            Dictionary<Position, List<Card>> hands = new Deal(json, new User(), false).getHand();

            Dictionary<Position, List<Card>> expected = Utils.PBNtoDictionary(PBN);
            foreach (Position p in Enum.GetValues(typeof(Position)))
                Assert.Equal(expected[p], hands[p]);
            Assert.Equal(13, hands[Position.W].Count);
        }

        [Fact]
        public void ResultFileIsPGPMessageTheServerCanRead()
        {
            string dir = TempDir();
            SetGameKeys(dir);
            string result = "{\"deal_id\": 502, \"contract\": \"4S\", \"result\": 10}";

            // As APIZentaRa.sendResults and sendFile do; 006 keeps the same path as pending upload.
            Crypto.getInstance().EncryptPgpData(result, "_temp502.tmp");
            // Both the output path plus the name and the folder plus "/" plus the name must reach
            // the file just written.
            string file = File.ReadAllText(Crypto.getInstance().getOutputPath() + "_temp502.tmp", Encoding.UTF8);
            Assert.True(File.Exists(dir + "/_temp502.tmp"));
            Assert.True(Crypto.getInstance().isPGPMessage(file));
            // The newlines around the text stand for lines before and after the block;
            // cutPGPString must return only the block from the BEGIN marker to the END marker.
            string dealData = Crypto.getInstance().cutPGPString("\n" + file + "\n");
            Assert.StartsWith("-----BEGIN PGP MESSAGE-----", dealData);
            Assert.EndsWith("-----END PGP MESSAGE-----", dealData);
            Assert.DoesNotContain(result, file);

            // Decrypting with the server's pair must give back the exact JSON. The game's keys are
            // then set again, so Crypto is left as the game uses it.
            SetServerKeys(dir);
            Assert.Equal(result, Crypto.getInstance().DecryptPgpData(dealData));
            SetGameKeys(dir);
        }

        [Fact]
        public void UserInfoRoundTrip()
        {
            // Fields the profile editor sets; the server hands them back as it got them.
            UserInfo edited = new UserInfo { Name = "ana", Surname = "LOPEZ", Language = Lang.es, Email = "Ana@Mail.Example", AvatarID = 4 };

            // The JSON is parsed again from its own text, so the check covers what is actually
            // sent and not the JObject in memory.
            JObject sent = JsonParser.userInfo2JSON(edited);
            UserInfo back = JsonParser.parseUserInfo(JObject.Parse(sent.ToString()));

            // The language goes out as the upper-case code. An unset nickname is left out of the
            // JSON altogether, which is why the indexer gives null.
            Assert.Equal("ES", (string)sent["lang"]);
            Assert.Null(sent["nickname"]);
            // The round trip normalises the fields: "ana" comes back as "Ana", "LOPEZ" as "Lopez"
            // and the email in lower case, while the language and the avatar come back unchanged.
            Assert.Equal(("Ana", "Lopez", Lang.es, "ana@mail.example", 4), (back.Name, back.Surname, back.Language, back.Email, back.AvatarID));
        }

        [Fact]
        public void BiddingPreferencesRoundTrip()
        {
            // What sendSystemPref sends, read back as the login's loadPreferencesAsync reads it.
            JObject sent = JsonParser.bidSystemPrefToJson();
            JObject stored = JObject.Parse(sent.ToString());

            // The system travels as its enum name and is turned back with Enum.Parse, which throws
            // on a name the enum lacks.
            SystemsBidding system = (SystemsBidding)Enum.Parse(typeof(SystemsBidding), stored["BidSystem"].ToString());
            // ToString on the field gives JSON text whether the field holds a nested object or a
            // string of JSON.
            Dictionary<Preferences, int> prefs = JsonParser.JsonToBidSysPref(JObject.Parse(stored["BidSystemPref"].ToString()));

            Assert.Equal(BidSystemPreferences.Instance.System, system);
            Assert.Equal(BidSystemPreferences.Instance.PreferencesSystem.Count, prefs.Count);
            foreach (KeyValuePair<Preferences, SystemPreference> kvp in BidSystemPreferences.Instance.PreferencesSystem)
                Assert.Equal(kvp.Value.Active, prefs[kvp.Key]);
        }

        [Theory]
        [InlineData("email not available", ExceptionEnum.EmailUnavailable)]
        [InlineData("nickname not available", ExceptionEnum.NicknameUnavailable)]
        [InlineData("Email required", ExceptionEnum.EmailRequired)]
        [InlineData("password too short", ExceptionEnum.PasswordTooShort)]
        [InlineData("wrong password", ExceptionEnum.WrongPassword)]
        [InlineData("client not authorized", ExceptionEnum.UnauthorizedClient)]
        [InlineData("user not found", ExceptionEnum.UserNotFound)]
        [InlineData("App version not accepted", ExceptionEnum.UnacceptableAppVersion)]
        [InlineData("not enough hands", ExceptionEnum.NotEnoughHands)]
        [InlineData("server busy", ExceptionEnum.GeneralError)]
        public void ServerErrorRepliesGiveTheirKind(string description, ExceptionEnum kind)
        {
            // Only the description decides the kind, so "server busy", which matches none of them,
            // gives GeneralError, and the 400 comes through as the exception's Code.
            string reply = "{\"error\": {\"code\": 400, \"description\": \"" + description + "\"}}";

            // The way every POST/PUT reply and every login reply is read.
            ServerException fromResponse = Assert.Throws<ServerException>(() => new ServerResponse(reply));
            ServerException fromLogin = Assert.Throws<ServerException>(() => JsonParser.parseAuth(JObject.Parse(reply)));

            Assert.Equal((400, kind), (fromResponse.Code, fromResponse.ExceptionType));
            Assert.Equal(kind, fromLogin.ExceptionType);
        }
    }
}
