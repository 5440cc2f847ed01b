/*
 * Turns a server error code and description into an exception whose Message reads "Error <code>:
 * <description>". Its ExceptionType is picked once, at construction, from keywords in the
 * description, so callers can branch on a category instead of on text.
 */
using System;

namespace ZentaRa.Client
{
    public class ServerException : Exception
    {
        private int code;
        private string description;
        private ExceptionEnum excType;

        /// <summary>
        /// Example: code 404 with "User not found" gives the message "Error 404: User not found"
        /// and the type UserNotFound, from the found check.
        /// </summary>
        public ServerException(int code, string description)
            : base("Error " + code + ": " + description)
        {
            this.code = code;
            this.description = description;
            this.excType = checkExceptionType(description ?? string.Empty);
        }

        public int Code
        {
            get
            {
                return this.code;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
        }

        public ExceptionEnum ExceptionType
        {
            get
            {
                return this.excType;
            }
        }

        /// <summary>
        /// Sorts the error by substrings, in order, and the first match wins. Matching is
        /// case-sensitive ("Email" and "App" are capitalised here). Reordering changes results:
        /// "nickname required" falls into the "required" check, and "password not found" ends up as
        /// UserNotFound. A null description is passed in as empty, so it gives GeneralError.
        /// </summary>
        private ExceptionEnum checkExceptionType(string excDescription)
        {
            // When available appears with neither email nor nickname, nothing is returned here and
            // the later checks still run.
            if (excDescription.Contains("available"))
            {
                if (excDescription.Contains("email"))
                {
                    return ExceptionEnum.EmailUnavailable;
                }
                if (excDescription.Contains("nickname"))
                {
                    return ExceptionEnum.NicknameUnavailable;
                }
            }
            // Any description containing creating is also reported as EmailUnavailable.
            if (excDescription.Contains("creating"))
            {
                return ExceptionEnum.EmailUnavailable;
            }
            if (excDescription.Contains("gender"))
            {
                return ExceptionEnum.GenderNotValid;
            }
            if (excDescription.Contains("birthday"))
            {
                return ExceptionEnum.BirthdayNotValid;
            }
            if (excDescription.Contains("language"))
            {
                return ExceptionEnum.LanguageNotValid;
            }
            // Checked before the required branch, so a maxlength message about a name is
            // NameTooLong even if it also says required.
            if (excDescription.Contains("name - maxlength"))
            {
                return ExceptionEnum.NameTooLong;
            }
            // A lower-case "email required" contains neither name, Email nor password, so it
            // passes every later check and ends as GeneralError.
            if (excDescription.Contains("required"))
            {
                if (excDescription.Contains("name"))
                {
                    return ExceptionEnum.NameRequired;
                }
                if (excDescription.Contains("Email"))
                {
                    return ExceptionEnum.EmailRequired;
                }
                if (excDescription.Contains("password"))
                {
                    return ExceptionEnum.PasswordRequired;
                }
            }
            if (excDescription.Contains("alphanumeric"))
            {
                return ExceptionEnum.NicknameNotAlphanumeric;
            }
            // Order inside this branch matters: a text with both short and long gives
            // PasswordTooShort. A password message with none of the four words falls through to
            // the later checks.
            if (excDescription.Contains("password"))
            {
                if (excDescription.Contains("short"))
                {
                    return ExceptionEnum.PasswordTooShort;
                }
                if (excDescription.Contains("long"))
                {
                    return ExceptionEnum.PasswordTooLong;
                }
                if (excDescription.Contains("format"))
                {
                    return ExceptionEnum.PasswordFormatError;
                }
                if (excDescription.Contains("wrong"))
                {
                    return ExceptionEnum.WrongPassword;
                }
            }
            if (excDescription.Contains("validate"))
            {
                return ExceptionEnum.ValidateAccount;
            }
            if (excDescription.Contains("client not authorized"))
            {
                return ExceptionEnum.UnauthorizedClient;
            }
            if (excDescription.Contains("facebook"))
            {
                return ExceptionEnum.FBTokenInvalid;
            }
            // Any text containing found stops here, so an "avatar not found" message is
            // UserNotFound, never AvatarError, because avatar is checked later.
            if (excDescription.Contains("found"))
            {
                return ExceptionEnum.UserNotFound;
            }
            // Case-sensitive, so app in lower case does not match.
            if (excDescription.Contains("App"))
            {
                return ExceptionEnum.UnacceptableAppVersion;
            }
            if (excDescription.Contains("avatar"))
            {
                return ExceptionEnum.AvatarError;
            }
            if (excDescription.Contains("hands"))
            {
                return ExceptionEnum.NotEnoughHands;
            }
            return ExceptionEnum.GeneralError;
        }
    }
}
