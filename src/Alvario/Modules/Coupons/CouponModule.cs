namespace Alvario.Modules.Coupons
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Text;
    using Core;
    using Newtonsoft.Json;
    using UnityEngine;

    /// <summary>
    /// This coupon module.
    /// </summary>
    public class CouponModule : MonoBehaviour, ICouponModule
    {
        /// <summary>
        /// The on coupon window opens.
        /// </summary>
        public CouponEvent OnOpenCouponWindow;

        /// <summary>
        /// The on close coupon window.
        /// </summary>
        public CouponEvent OnCloseCouponWindow;

        /// <summary>
        /// The coupon redeemable.
        /// </summary>
        public RedeemableEvent CouponRedeemable;

        /// <summary>
        /// The url.
        /// </summary>
        private const string url = "https://cf.coupon-host.example/coupon-system/src/compare.php?";

        /// <summary>
        /// The coupon salt.
        /// </summary>
        public string CouponSalt;

        /// <summary>
        /// The payment game ID.
        /// </summary>
        public int PaymentGameID;

        /// <summary>
        /// The request url.
        /// </summary>
        private string request = null;

        /// <summary>
        /// The check routine.
        /// </summary>
        private Coroutine checkRoutine;

        /// <summary>
        /// The coupon.
        /// </summary>
        private Coupon coupon;

        /// <summary>
        /// The md5.
        /// </summary>
        private MD5 hash;

        /// <summary>
        /// The coupon window.
        /// </summary>
        private CouponWindow window;

        /// <summary>
        /// Wether to send an error ticket support ticket on errors.
        /// </summary>
        private bool autoSupport;

        /// <summary>
        /// The coupon model class.
        /// </summary>
        private class Coupon
        {
            /// <summary>
            /// The state.
            /// </summary>
            public string State;

            /// <summary>
            /// The message.
            /// </summary>
            public string Message;

            /// <summary>
            /// The package.
            /// </summary>
            public Dictionary<string, double> Package;

            /// <summary>
            /// The values.
            /// </summary>
            public Values Values;
        }

        /// <summary>
        /// The informations about the coupon.
        /// </summary>
        public class Values
        {
            /// <summary>
            /// The operating system.
            /// </summary>
            public string OS;

            /// <summary>
            /// The code.
            /// </summary>
            public string Code;

            /// <summary>
            /// The hash.
            /// </summary>
            public string Hash;

            /// <summary>
            /// The language.
            /// </summary>
            public string Lang;

            /// <summary>
            /// The id.
            /// </summary>
            public int ID;  
        }

        /// <summary>
        /// Sets the coupon module.
        /// </summary>
        /// <param name="couponSalt">Coupon salt.</param>
        /// <param name="paymentGameID">Payment game ID.</param>
        public void SetCouponModule(string couponSalt, int paymentGameID, bool autoSupport)
        {
            this.CouponSalt = couponSalt;
            this.PaymentGameID = paymentGameID;
            this.autoSupport = autoSupport;
        }

        /// <summary>
        /// Called when the game gets initialized
        /// </summary>
        public void OnGameInitialized()
        {
        }

        /// <summary>
        /// Called when the module is registered with the module manager
        /// </summary>
        public void OnRegister()
        {
            this.hash = MD5.Create();
        }

        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Opens the coupon input window.
        /// </summary> 
        public void OpenCouponInputWindow()
        {
            if (this.OnOpenCouponWindow != null)
            {
                this.OnOpenCouponWindow.Invoke();
            }

            this.window =
                MonoBehaviour.Instantiate(Resources.Load<CouponWindow>("CouponWindow"));

            this.window.transform.SetAsLastSibling();
            this.window.SetWindow();
        }

        /// <summary>
        /// Starts the coupon checking.
        /// </summary> 
        public void StartCouponChecking()
        {
            if (this.window == null)
            {
                return;
            }

            string code = this.window.InputField.text;
            this.request = url;
            this.request += "id=" + this.PaymentGameID.ToString();

            if (Application.platform == RuntimePlatform.Android)
            {
                this.request += "&os=android";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                this.request += "&os=ios";
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                this.request += "&os=windows";
            }
            else
            {
                return;
            }

            this.request += "&code=" + code + "&hash=" + this.GetMd5Hash(code + "_" + this.CouponSalt);

            if (this.checkRoutine == null)
            {
                this.checkRoutine = this.StartCoroutine(this.CheckCoupon());
            }
            else
            {
                this.window.MessageText.text = "Currently checking.";
            }
        }

        /// <summary>
        /// Checks the coupon.
        /// </summary>
        /// <returns>The coupon.</returns>
        public IEnumerator CheckCoupon()
        {
            WWW couponData = new WWW(this.request);
            yield return couponData;

            if (couponData.error != null && couponData.error != string.Empty)
            {
                this.checkRoutine = null;

                Debug.Log(this.request);
                Debug.Log("Coupon Data Error: " + couponData.error);
                yield break;
            }

            if (!string.IsNullOrEmpty(couponData.text))
            {
                this.coupon = JsonConvert.DeserializeObject<Coupon>(couponData.text);
                Debug.Log(couponData.text);
            }

            if (this.coupon == null)
            {
                this.checkRoutine = null;
                yield break;
            }

            switch (this.coupon.State)
            {
                case "success":
                    this.window.MessageText.text = "Success, you redeemed your code. You can close the window now.";

                    if (this.CouponRedeemable != null)
                    {
                        this.CouponRedeemable(this.coupon.Package);
                    }
                    break;

                case "warning":
                    this.window.MessageText.text = this.coupon.Message;
                    break;

                case "error":
                    if (autoSupport)
                    {
                        this.window.MessageText.text = this.coupon.Message + "\n Would you like to send an error report?";
                        this.window.SetSendButtonAsErrorSendButton();
                    }
                    else
                    {
                        this.window.MessageText.text = this.coupon.Message;
                    }

                    break;
            }
            this.checkRoutine = null;
        }

        /// <summary>
        /// Gets the md5 hash.
        /// </summary>
        /// <returns>The md5 hash.</returns>
        /// <param name="input">Input.</param>
        public string GetMd5Hash(string input)
        {
            byte[] data = this.hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            var sBuilder = new StringBuilder();
            for (var i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            return sBuilder.ToString();
        }

        public delegate void CouponEvent();

        public delegate void RedeemableEvent(Dictionary<string, double> package);
    }
}
