/*
 * Builds a fixed list of three plans (month, quarter, year) for each view model; only the first
 * passes the trailing true, which the summary calls the default selection.
 */
using System.Collections.ObjectModel;
using 录音转文字.Models;

namespace 录音转文字.UserComponent
{
    /// <summary>
    /// VipView 的数据：会员套餐，第一个默认选中
    /// </summary>
    public class VipViewModel
    {
        public Collection<VipInfoModel> VipInfoModels { get; } = new Collection<VipInfoModel>
        {
            new VipInfoModel(0, "月度会员", "vip_month", "58.00", "29.00", "1", "1", true),
            new VipInfoModel(1, "季度会员", "vip_quarter", "128.00", "69.00", "1", "1"),
            new VipInfoModel(2, "年度会员", "vip_year", "398.00", "168.00", "1", "1"),
        };
    }
}
