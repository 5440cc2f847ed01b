/*
 * Defines the popup kinds plus two callback shapes: a plain action, and one returning an
 * IEnumerator.
 */
using System.Collections;

public enum PopupType { Normal, ForgotPass, SaveSystem, ErrorReport, YesNo, AutoClaim, SurrenderClaim, Profile, CustomButtons, InviteFriend, Reconnect, None }
public delegate void executeTask();
public delegate IEnumerator onFinishTask();
