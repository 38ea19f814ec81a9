namespace DALTAFEN
{
    // 清单配置设置: one entry of the inner/outer category filter
    public class SettingBill
    {
        public string Name;
        public bool IsChecked;
    }
}
