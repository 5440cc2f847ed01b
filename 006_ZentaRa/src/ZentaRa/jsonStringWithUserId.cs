/*
 * Pairs a JSON message with a user id; [Serializable] lets UnetClient binary-serialize it.
 */
using System;
using UnityEngine;

namespace ZentaRa
{
    [Serializable]
    public class jsonStringWithUserId
    {
        public int userId;
        public string json;
    }
}
