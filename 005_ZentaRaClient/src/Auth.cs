/*
 * Holds an access and refresh token pair and keeps the access token current. Reading AccessToken
 * checks the stored deadline. Once the deadline has passed, it calls APIZentaRa.refreshUser with
 * the refresh token, parses the reply through JsonParser.parseAuth and copies every field of the
 * new Auth into this one. forceRefresh does the same without the deadline check.
 */
using System;
using ZentaRa.Utilities;

namespace ZentaRa.Client {
    public class Auth {
        /// <summary>
        /// An absolute deadline on the Utils.date2int scale, not a duration; the constructors turn
        /// expires_in into now plus that amount.
        /// </summary>
        private int expires;
        private string tokenType;
        private string accessToken;
        private string refreshToken;
        private bool firstLogin;

        public Auth() {
            this.expires = 0;
            this.firstLogin = false;
        }
        public Auth(string accessToken, string refreshToken)
            : this(accessToken, refreshToken, "bearer", false, -1) {
        }
        public Auth(string accessToken, string refreshToken, string tokenType, bool firstLogin, int expires) {
            this.tokenType = tokenType;
            this.accessToken = accessToken;
            this.refreshToken = refreshToken;
            updateExpires(expires);
            this.firstLogin = firstLogin;
        }

        public int Expires {
            get {
                return this.expires;
            }
        }
        public string TokenType {
            get {
                return this.tokenType;
            }
        }
        public string AccessToken {
            get {
                tryRefresh();
                return this.accessToken;
            }
        }
        public string RefreshToken {
            get {
                return this.refreshToken;
            }
        }
        public bool FirstLogin {
            get {
                return this.firstLogin;
            }
        }

        private void updateParams(Auth auth) {
            this.tokenType = auth.tokenType;
            this.accessToken = auth.accessToken;
            this.refreshToken = auth.refreshToken;
            // Copied as is because the parsed Auth's constructor already turned its expires_in
            // into an absolute deadline.
            this.expires = auth.expires;
            this.firstLogin = auth.firstLogin;
        }

        private void updateExpires(int expiresIn) {
            this.expires = Utils.date2int(DateTime.UtcNow) + expiresIn;
        }

        public void forceRefresh() {
            updateParams(JsonParser.parseAuth(APIZentaRa.refreshUser(refreshToken, string.Empty)));
        }

        private void tryRefresh() {
            if (hasExpire()) {
                updateParams(JsonParser.parseAuth(APIZentaRa.refreshUser(refreshToken, string.Empty)));
            }
        }

        /// <summary>
        /// Uses &gt;= so a token counts as expired at the exact deadline; with expires 0 from the
        /// default constructor it is expired whenever date2int of now is non-negative.
        /// </summary>
        private bool hasExpire() {
            return Utils.date2int(DateTime.UtcNow) - expires >= 0;
        }
    }
}
