/*
 * Enumerates error kinds, grouped into a general error, registration errors, an avatar error and
 * login errors.
 */
using System;

namespace ZentaRa.Client
{
    /// <summary>
    /// Enum used to define exceptions
    /// </summary>
    public enum ExceptionEnum
    {
        /// <summary>
        /// As the first member it has value 0, the default of any unset ExceptionEnum.
        /// </summary>
        GeneralError,
        
	    // Register
        EmailUnavailable,
        ErrorCreatingAccount,
        GenderNotValid,
        BirthdayNotValid,
        LanguageNotValid,
        NameTooLong,
        NameRequired,
        NicknameUnavailable,
        NicknameNotAlphanumeric,
        PasswordTooShort,
        PasswordTooLong,
        PasswordFormatError,
        PasswordRequired,
        ValidateAccount,
        
        // Avatar        
        AvatarError,
        
	    // Login errors
        UnauthorizedClient,
        /// <summary>
        /// Values are implicit and sequential, so inserting a member shifts every later value.
        /// </summary>
        EmailRequired,
        FBTokenInvalid,
        UserNotFound,
        WrongPassword,
        UnacceptableAppVersion,
        NotEnoughHands
    }
}
