/*
 * Shows the membership purchase panel and turns the chosen product and payment method into a
 * scannable payment QR code. On construction it starts two independent async requests: one
 * refreshes the stored account fields, and the other loads a coupon and starts a countdown to
 * midnight. Once the control has loaded, the selected product (info) comes from the bound price
 * list. createQRCodeBtn and ClickPay both use the same 100-yuan threshold to decide whether the
 * coupon amount is subtracted. ClickPay sends the order to the WeChat or Alipay endpoint according
 * to paymentWay, and ToPay renders the returned payment string as an image.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using 录音转文字.Api;
using 录音转文字.Utils;
using System.IO;
using Newtonsoft.Json;
using 录音转文字.Common;
using Newtonsoft.Json.Linq;
using 录音转文字.Models;

namespace 录音转文字.UserComponent
{
    /// <summary>
    /// VipView.xaml 的交互逻辑
    /// </summary>
    public partial class VipView : UserControl
    {

        //是否存在优惠卷
        private string ExistCoupon = "0";
        private System.Windows.Threading.DispatcherTimer _timer;
        /// <summary>
        /// Integer part of the coupon price as text. It stays "0" unless a coupon that has not
        /// expired loads, so the subtraction in createQRCodeBtn and ClickPay leaves the price
        /// unchanged when there is no coupon.
        /// </summary>
        private string CouponPrice = "0";
        Collection<VipInfoModel> VipInfoModels = new Collection<VipInfoModel>();

        // 微信支付宝选择
        private string paymentWay = "0";   //0微信  1支付宝

        /// <summary>
        /// Resolved once when the field is initialised, by scanning the application's open windows
        /// for the first MainWindow.
        /// </summary>
        private MainWindow _mainWindow =
    (Application.Current.Windows.Cast<Window>()
        .FirstOrDefault(window => window is MainWindow)) as MainWindow;

        /// <summary>
        /// The product currently selected. It is set on Loaded from selectVipIndex and again on
        /// each radio check, and its price fields drive both the button text and the order fee.
        /// </summary>
        public VipInfoModel info { get; set; }
        public int selectVipIndex { get; set; }
        public int selectSvipIndex { get; set; }
        public int selectCharacterPackIndex { get; set; }
        public VipView()
        {
            
            InitializeComponent();
            // OrderFinish and InitCouponInfo are async void and are not awaited, so both requests
            // run alongside loading and the Loaded handler.
            DataContext = new VipViewModel();
            this.Loaded += Vip_Loaded;
            selectVipIndex = 0;
            OrderFinish();

            InitCouponInfo();
        }


        //关闭会员页面
        private void ClickClose(object sender, MouseButtonEventArgs e)
        {

            _mainWindow.CloseVip();
            OrderFinish();
        }

        //关闭会员页面按钮
        private void ClickFinish(object sender, RoutedEventArgs e)
        {
            _mainWindow.CloseVip();
            OrderFinish();
        }


        //切换qr码状态
        private void ChangeQRCodeStatus(string status)
        {
            // Status "0" shows the loading indicator in place of the QR image; any other value
            // shows the image and hides the indicator.
            if ("0" == status)
            {
                this.erImage.Visibility = Visibility.Collapsed;
                this.qrLoading.Visibility = Visibility.Visible;
            } else
            {
                this.erImage.Visibility = Visibility.Visible;
                this.qrLoading.Visibility = Visibility.Collapsed;
            }
        }

        //禁止鼠标滚轮滚动事件
        private void ComboBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the wheel event handled stops it from changing the ComboBox selection while
            // the user scrolls.
            e.Handled = true;
        }

        //选择充值会员额度
        private void ChooseUpSvipPrice(object sender, RoutedEventArgs e)
        {
            var context = (sender as FrameworkElement)?.DataContext;
        }



        private void Vip_Loaded(object sender, RoutedEventArgs e)
        {
            // The first selection uses selectVipIndex, which the constructor sets to 0, so the
            // first item in the bound list becomes info.
            VipInfoModels = this.vipPrice.ItemsSource as Collection<VipInfoModel>;
            info = VipInfoModels[selectVipIndex];
            LoadUserInfo();
        }


        //初始化用户信息
        public void LoadUserInfo()
        {
            var userid = UserInfo.GetSettingString("userid");
            // Without a stored user id the purchase button text is left untouched.
            if (userid == "" || userid == null)
            {
                return;
            }
            createQRCodeBtn();
          
        }

        private async void InitCouponInfo() {
            // Only the response parsing is inside the try below; the awaited request itself sits
            // outside it.
            var res = await RequestApi.getCouponInfo(null);
            try
            {
                if ("0" == res["status"].ToString())
                {
                    // Only the first entry of the "coupo" array is considered, and it applies only
                    // if its end time is still in the future.
                    DateTime end_date = Convert.ToDateTime(res["coupo"][0]["endtime"].ToString());
                    DateTime now_date = DateTime.Now;
                    if (end_date > now_date)
                    {
                        ExistCoupon = "1";
                        // Split('.')[0] keeps only the integer part, so a price of "20.00" is
                        // stored as "20".
                        CouponPrice = res["coupo"][0]["price"].ToString().Split('.')[0];
                        couponTitle.Text = res["coupo"][0]["desc"].ToString();
                        couponPrice.Text = res["coupo"][0]["price"].ToString().Split('.')[0];
                        _timer = new System.Windows.Threading.DispatcherTimer();
                        _timer.Interval = TimeSpan.FromSeconds(1);
                        _timer.Tick += (s, e) =>
                        {
                            var time = DateTime.Now;
                            // Time left until the next midnight. For example, at 22:15:30 the
                            // difference is 1:44:30, which the labels show as 01, 44, 30 because
                            // of the "00" format.
                            var ts = time.Date.AddDays(1) - time;


                            string hourString = ts.Hours.ToString("00");
                            string minuteString = ts.Minutes.ToString("00");
                            string secondString = ts.Seconds.ToString("00");

                            hour.Text = hourString;
                            minute.Text = minuteString;
                            second.Text = secondString;

                        };

                        _timer.Start();
                    } else {
                        // An expired coupon, or any parsing failure in the catch below, hides the
                        // coupon panel and leaves CouponPrice at "0".
                        ExistCoupon = "0";
                        coupon.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception)
            {
                 ExistCoupon = "0";
                 coupon.Visibility = Visibility.Collapsed;
            }
           
            
         

        }

        //选择会员类型
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Each price radio button's DataContext is its VipInfoModel, so the checked item
            // becomes the new selection and the button text is recomputed.
            info = (sender as FrameworkElement)?.DataContext as VipInfoModel;
            selectVipIndex = info.index;
            createQRCodeBtn();
        }
        //选择微信支付
        private void ClickWxCharge(object sender, MouseButtonEventArgs e)
        {
            this.wxCharge.BorderBrush = new SolidColorBrush(Color.FromRgb(55, 152, 255));
            this.zhiCharge.BorderBrush = new SolidColorBrush(Color.FromRgb(226, 226, 226));
            this.zhiCanvas.Visibility = Visibility.Collapsed;
            this.wxCanvas.Visibility = Visibility.Visible;
            // "0" means WeChat and "1" means Alipay; ClickPay reads this value to choose the
            // endpoint.
            paymentWay = "0";
            this.createQRCodeBtn();
        }

        //选择支付宝支付
        private void ClickZhiCharge(object sender, MouseButtonEventArgs e)
        {
            this.zhiCharge.BorderBrush = new SolidColorBrush(Color.FromRgb(55, 152, 255));
            this.wxCharge.BorderBrush = new SolidColorBrush(Color.FromRgb(226, 226, 226));
            this.wxCanvas.Visibility = Visibility.Collapsed;
            this.zhiCanvas.Visibility = Visibility.Visible;
            paymentWay = "1";
            this.createQRCodeBtn();
        }

        //支付按钮
        private async void ClickPay(object sender, RoutedEventArgs e)
        {
            var userid = UserInfo.GetSettingString("userid");
            if ("" == userid || userid == null)
            {
                _mainWindow.ShowLoginPopup(null, null);
            }

            if (info == null)
            {
                MessageBox.Show("请重新选择商品");
                return;
            }

            // The loading indicator stays visible until ToPay has rendered a code.
            this.ChangeQRCodeStatus("0");
            //前端文案处理
            if (paymentWay == "0")
            {
                dscText.Text = "请使用微信扫一扫支付";

            } else
            {
                dscText.Text = "请使用支付宝扫一扫支付";
            }
            JObject param = new JObject();

            // The coupon is deducted only when the integer part of the promotion price is above
            // 100. For example, "198.00" with a coupon of 20 sends fee "178", while "68.00" is
            // sent unchanged.
            if (Convert.ToInt32(info.promotionPrice.Split('.')[0]) > 100)
            {
                param.Add("fee", (Convert.ToInt32(info.promotionPrice.Split('.')[0]) - Convert.ToInt32(CouponPrice.Split('.')[0])).ToString());
  
            } else
            {
                param.Add("fee", info.promotionPrice);
            }
            param.Add("originPrice", info.price);
            param.Add("neednotifyadd", 1);
            param.Add("type", info.productType);
            param.Add("productName", info.productId);
            param.Add("quantity", info.quantity);
            // Without a stored user id the method stops here, after the login popup has been shown
            // above, and no order is requested.
            if (UserInfo.GetSettingString("userid").Length == 0)
            {
                return;
            }
            if (paymentWay == "1")
            {
                param.Add("descinfo", "支付宝支付");
                param.Add("subject", "支付宝支付");
                var json = await RequestApi.aliPayQRcode(param);
                // The Alipay endpoint signals success with code "10000" and returns the payment
                // string in qr_code.
                if (json["code"].ToString().Equals("10000"))
                {
                    string str = json["qr_code"].ToString();
                    ToPay(str);
                }
                else
                {
                    MessageBox.Show("获取支付二维码失败", "");
                }
                return;
            }


            var jsonWx = await RequestApi.getWXPayBarcode(param);
            // The WeChat endpoint signals success with status "0" and returns the payment string
            // in code_url.
            if (jsonWx["status"].ToString().Equals("0"))
            {
                string str = jsonWx["code_url"].ToString();
                ToPay(str);
            }
            else
            {
                MessageBox.Show("获取支付二维码失败", "");
            }


        }

        private void createQRCodeBtn()
        {
            // Uses the same threshold as ClickPay, so the displayed price matches the fee that is
            // sent.
            if (Convert.ToInt32(info.promotionPrice.Split('.')[0]) <= 100)
            {
                textDesc.Content = "立即开通￥" + info.promotionPrice + "/" + info.title;
            } else
            {
                textDesc.Content = "立即开通￥" + (int.Parse(info.promotionPrice.Split('.')[0]) - int.Parse(CouponPrice.Split('.')[0])).ToString() + "/" + info.title;
            }
            // Above the threshold, the coupon is shown as applied; otherwise it is shown as not
            // selected.
            if (Convert.ToInt32(info.promotionPrice.Split('.')[0]) > 100)
            {
                unSelectedCoupon.Visibility = Visibility.Collapsed;
                selectedVipCoupon.Visibility = Visibility.Visible;
            } else
            {
                unSelectedCoupon.Visibility = Visibility.Visible;
                selectedVipCoupon.Visibility = Visibility.Collapsed;

            }
        }

        //支付，显示二维码
        private void ToPay(string code_url)
        {
            // The old image is cleared first, so after a failed render no stale code remains. If
            // an exception occurs, the indicator stays visible because ChangeQRCodeStatus("1") is
            // skipped.
            erImage.Source = null;
            if (UserInfo.GetSettingString("userid").Length > 0)
            {
                try
                {
                    erImage.Source = CreateEr.Create(code_url);
                    this.ChangeQRCodeStatus("1");
                }
                catch (Exception e)
                {
                    code_url = e.Message;
                }
            }
        }

        //充值完成
        private async void OrderFinish()
        {
        

            // When status is "0", the server's account fields overwrite the stored settings. The
            // main window's login display is refreshed whatever the status.
            JObject json = await RequestApi.getPaymentInfo(null);

            if (json["status"].ToString().Equals("0"))
            {
                UserInfo.UpdateSettingString("userid", json["userid"].ToString());
                UserInfo.UpdateSettingString("vipendtime", json["vipendtime"].ToString());
                UserInfo.UpdateSettingString("vipStatus", json["vipStatus"].ToString());
                UserInfo.UpdateSettingString("svipendtime", json["svipendtime"].ToString());
                UserInfo.UpdateSettingString("isinsvip", json["isinsvip"].ToString());

            }
            _mainWindow.ChangeLoginStatus();

        }

        //刷新二维码
        private void ClickRefresh(object sender, MouseButtonEventArgs e)
        {
            // Without a login, this shows the popup and retries LoadUserInfo instead of rebuilding
            // the button text.
            if (UserInfo.GetSettingString("userid").Length == 0)
            {
                _mainWindow.ShowLoginPopup(null, null);
                LoadUserInfo();
                return;
            }
            this.createQRCodeBtn();

        }


        //关闭会员
        private void Close(object sender, RoutedEventArgs e)
        {
            _mainWindow.CloseVip();
            OrderFinish();
        }

        //滚轮横向滚动会员选择器
        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer viewer = sender as ScrollViewer;

            // A positive Delta (wheel rolled up) scrolls left, and each notch moves the price list
            // two lines.
            if (e.Delta > 0)
            {
                viewer.LineLeft();
                viewer.LineLeft();
            }
            else
            {
                viewer.LineRight();
                viewer.LineRight();
            }

            e.Handled = true;
        }

        /// <summary>
        /// The arrow buttons jump straight to either end of the price list instead of stepping
        /// through it.
        /// </summary>
        private void ScrollToLeft(object sender, RoutedEventArgs e)
        {
            this.priceScroll.ScrollToLeftEnd();
        }

        private void ScrollToRight(object sender, RoutedEventArgs e)
        {
            this.priceScroll.ScrollToRightEnd();
        }

    }
}
