/*
 * Base class for bidbox buttons. While the object is enabled, it routes TapGesture taps and
 * LongPressGesture long presses to virtual handlers that do nothing here, so subclasses override
 * only what they need. manager is taken from the shared bid manager in Start.
 */
using System;
using UnityEngine;
using TouchScript.Gestures;

public class SpecialBtnBehaviour : MonoBehaviour{

        protected BiddingLogic manager;

        // Use this for initialization
        void Start() {
            manager = BidManagerRefs.bidManager;
        }

        /// <summary>
        /// Both gesture components must be on the same object. Otherwise GetComponent returns null
        /// and subscribing throws.
        /// </summary>
        public void OnEnable() { 
            GetComponent<TapGesture>().Tapped += tappedHandler;
            GetComponent<LongPressGesture>().LongPressed += longpressedHandler;
        }

        public void OnDisable() { 
            GetComponent<TapGesture>().Tapped -= tappedHandler;
            GetComponent<LongPressGesture>().LongPressed -= longpressedHandler;
        }

        public virtual void tappedHandler(object sender, EventArgs e) { }
        public virtual void longpressedHandler(object sender, EventArgs e) { }

    }
