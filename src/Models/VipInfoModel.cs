/*
 * Holds one product offer: its position, title, product id, prices, quantity and type, plus
 * whether it is selected. Prices and quantity are strings, so any arithmetic needs parsing first.
 * The constructor copies every argument unchanged and defaults isChecked to false.
 */
namespace 录音转文字.Models
{
    public class VipInfoModel
    {
        /// <summary>
        /// Set by the caller; nothing in this class checks it against other instances.
        /// </summary>
        public int index { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 商品id
        /// </summary>
        public string productId { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public string price { get; set; }
        /// <summary>
        /// 促销价格
        /// </summary>
        public string promotionPrice { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public string quantity { get; set; }
        public string productType { get; set; }
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool isChecked { get; set; }

        public VipInfoModel(int index, string title,string productId, string price, string promotionPrice, string quantity, string productType,bool isChecked = false)
        {
            this.index = index;
            this.title = title;
            this.productId = productId;
            this.price = price;
            this.promotionPrice = promotionPrice;
            this.quantity = quantity;
            this.productType = productType;
            this.isChecked = isChecked;
        }
    }
}
