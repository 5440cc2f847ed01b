/*
 * Declares a serializable enum of bid help levels, with None placed last.
 */
using System;

[Serializable]
public enum bidHelpType { Unlimited, Limited1, Limited2, Limited3, None }
