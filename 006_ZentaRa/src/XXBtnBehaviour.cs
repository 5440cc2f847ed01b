/*
 * Redouble button. Each frame it shows the redouble sprite while it is the human's turn and a
 * redouble is allowed, and otherwise the original sprite. A long press under that condition
 * requests bid help keyed by the object's name after its first three characters.
 */
using System;
using UnityEngine;

public class XXBtnBehaviour : SpecialBtnBehaviour {
        private Sprite btnActive;
        private Sprite btnInactive;
        bool helpUsed;

        void Awake() {
            btnActive = Resources.Load<Sprite>("Sprites/1Dp/Bidbox/bidRedoubleBtn");
            btnInactive = GetComponent<SpriteRenderer>().sprite;
        }

        // Update is called once per frame
        void Update() {
            // Reads the inherited manager, which Start sets before the first Update.
            if (manager.isHumanTurn && manager.bidding.Active.canIRedouble()) {
                GetComponent<SpriteRenderer>().sprite = btnActive;
            } else {
                GetComponent<SpriteRenderer>().sprite = btnInactive;
            }
        }

        public override void tappedHandler(object sender, EventArgs e) { }

        public void ResetHelp() { helpUsed = false; }

        public override void longpressedHandler(object sender, EventArgs e) {
            if (manager.isHumanTurn && manager.bidding.Active.canIRedouble()) {
                BidManagerRefs.bidInfoManager.checkBidInfo(name.Substring(3), ref helpUsed);
            }
        }
    }
