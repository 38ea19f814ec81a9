namespace DALTAFEN
{
    // 三方规则: one bill item of a third party
    public class ExternalBill
    {
        public string Code;
        public string Name;
    }
}
