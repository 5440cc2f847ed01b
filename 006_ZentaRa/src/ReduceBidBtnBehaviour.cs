/*
 * Tapping this object asks the bidbox manager to reduce the bid and closes the mini bid-info
 * panel. The handler is attached while the object is enabled and detached when it is disabled.
 */
using TouchScript.Gestures;

public class ReduceBidBtnBehaviour : UnityEngine.MonoBehaviour{

        BiddingLogic manager;

        void Start(){
            manager = UnityEngine.GameObject.Find("SceneManager").GetComponent<BiddingLogic>();
        }

        void OnEnable() {
            GetComponent<TapGesture>().Tapped += tappedHandler;
        }

        void OnDisable() {
            GetComponent<TapGesture>().Tapped -= tappedHandler;
        }

        private void tappedHandler(object sender, System.EventArgs e) {
            BidManagerRefs.bidboxManager.ReduceBidBtn();
            BidManagerRefs.bidInfoManager.CloseBidinfoMini();
        }

}
