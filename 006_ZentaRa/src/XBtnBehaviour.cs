/*
 * Double button. Each frame it shows the double sprite when it is the human's turn and the active
 * bidding allows a double, and otherwise the sprite the object started with. A long press under
 * the same condition asks for bid help. A tap does nothing.
 */
using System;
using UnityEngine;

public class XBtnBehaviour : SpecialBtnBehaviour {
        private Sprite btnActive;
        private Sprite btnInactive;
        bool helpUsed;

        void Awake() {
            btnActive = Resources.Load<Sprite>("Sprites/1Dp/Bidbox/bidDoubleBtn");
            // The inactive sprite is whatever the renderer holds at Awake, captured before Update
            // first swaps it.
            btnInactive = GetComponent<SpriteRenderer>().sprite;
        }

        // Update is called once per frame
        void Update() {
            if (BidManagerRefs.bidManager.isHumanTurn && BidManagerRefs.bidManager.bidding.Active.canIDouble()) {
                GetComponent<SpriteRenderer>().sprite = btnActive;
            } else {
                GetComponent<SpriteRenderer>().sprite = btnInactive;
            }
        }

        public override void tappedHandler(object sender, EventArgs e) { }

        public void ResetHelp() { helpUsed = false; }

        public override void longpressedHandler(object sender, EventArgs e) {
            if (BidManagerRefs.bidManager.isHumanTurn && BidManagerRefs.bidManager.bidding.Active.canIDouble()) {
                // The help key is the object's name after its first three characters. helpUsed is
                // passed by ref so checkBidInfo can set it, and ResetHelp clears it.
                BidManagerRefs.bidInfoManager.checkBidInfo(name.Substring(3), ref helpUsed);
            }
        }
 

    }
