using System;
using ZentaRa.Model;
using Newtonsoft.Json.Linq;

namespace ZentaRa.Client
{
    /// <summary>
    /// Promo code redeemed by the user
    /// </summary>
    public class PromoCode
    {
        /// <summary>
        /// JObject to obtain the promo code
        /// </summary>
        private JObject json;


        /// <summary> 
        /// The campaign name
        /// </summary>
        private string campaignName;

        /// <summary>
        /// The code type
        /// </summary>
        private PromoCodeType codeType;

        /// <summary>
        /// The code name
        /// </summary>
        private string codeName;

        /// <summary>
        /// The code action
        /// </summary>
        private string codeAction;

        /// <summary>
        /// The date redeem
        /// </summary>
        private bool checkDate;
        /// <summary>
        /// Only meaningful once checkDate is true; until then it holds default(DateTime).
        /// </summary>
        private DateTime dateRedeem;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="json"></param>
        public PromoCode(JObject json)
        {
            this.json = json;
            this.campaignName = null;
            // None is both the start value and the result of any unknown code, so such codes
            // are parsed again on each access.
            this.codeType = PromoCodeType.None;
            this.codeName = null;
            this.codeAction = null;
            this.checkDate = false;
        }

        /// <summary>
        /// Load the campaign name
        /// </summary>
        private void loadCampaignName()
        {
            if (campaignName == null)
            {
                try
                {
                    // A missing key gives a null token, so ToString throws and the catch keeps the
                    // name null.
                    campaignName = json["campaign_name"].ToString();
                }
                catch
                {
                    campaignName = null;
                }
            }
        }

        /// <summary>
        /// LOad the code type
        /// </summary>
        private void loadCodeType()
        {
            if (codeType == PromoCodeType.None)
            {
                try
                {
                    // Only 0 (one use) and 1 (unlimited) are recognised; for example, 2 maps to
                    // None.
                    int type = int.Parse(json["code_type"].ToString());
                    switch (type)
                    {
                        case 0:
                            this.codeType = PromoCodeType.Simple;
                            break;
                        case 1:
                            this.codeType = PromoCodeType.Multiple;
                            break;
                        default:
                            this.codeType = PromoCodeType.None;
                            break;
                    }
                }
                catch
                {
                    // Parse failures map to None too, so a bad code_type cannot be told apart
                    // from an unknown one.
                    codeType = PromoCodeType.None;
                }
            }
        }

        /// <summary>
        /// Load the code name
        /// </summary>
        private void loadCodeName()
        {
            if (codeName == null)
            {
                try
                {
                    codeName = json["code_name"].ToString();
                }
                catch
                {
                    codeName = null;
                }
            }
        }

        /// <summary>
        /// Load the code action
        /// </summary>
        private void loadCodeAction()
        {
            if (codeAction == null)
            {
                try
                {
                    codeAction = json["code_action"].ToString();
                }
                catch
                {
                    codeAction = null;
                }
            }
        }

        /// <summary>
        /// Load the date the code was redeem
        /// </summary>
        private void loadDateRedeem()
        {
            if (checkDate == false)
            {
                try
                {
                    // Culture-dependent parse; on failure the flag stays false and DateRedeem
                    // returns default(DateTime).
                    dateRedeem = DateTime.Parse(json["date_redeem"].ToString());
                    checkDate = true;
                }
                catch
                {
                    // Leaving the flag false means every later access tries the parse again.
                    checkDate = false;
                }
            }
        }
        

        /// <summary>
        /// Accessor of the campaign name
        /// </summary>
        public string CampaignName
        {
            get
            {
                loadCampaignName();
                return campaignName;
            }
        }

        /// <summary>
        /// Accessor of the code type
        /// </summary>
        public PromoCodeType CodeType
        {
            get
            {
                loadCodeType();
                return codeType;
            }
        }

        /// <summary>
        /// Accessor of the code name
        /// </summary>
        public string CodeName
        {
            get
            {
                loadCodeName();
                return codeName;
            }
        }

        /// <summary>
        /// Accessor of the code action
        /// </summary>
        public string CodeAction
        {
            get
            {
                loadCodeAction();
                return codeAction;
            }
        }

        /// <summary>
        ///  Accessor the date redeem
        /// </summary>
        public DateTime DateRedeem
        {
            get
            {
                loadDateRedeem();
                return dateRedeem;
            }
        }
    }
}
