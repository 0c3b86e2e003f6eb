/*
 * Carries one consumption record as six strings, description, time, userid, fee, tradeno and type,
 * each filled by the constructor; fee and time stay text, so any arithmetic or date sorting needs
 * parsing first.
 */
namespace 录音转文字.Models
{
    public class RecordsOfConsumptionModle
    {
        public RecordsOfConsumptionModle(string description, string time, string userid, string fee, string tradeno, string type)
        {
            this.description = description;
            this.time = time;
            this.userid = userid;
            this.fee = fee;
            this.tradeno = tradeno;
            this.type = type;
        }

        public string description { get; set; }
        public string time { get; set; }
        public string userid { get; set; }
        public string fee { get; set; }
        public string tradeno { get; set; }
        public string type { get; set; }


    }
}
