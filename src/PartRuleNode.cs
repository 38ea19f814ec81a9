namespace DALTAFEN
{
    // 构件生成规则: one rule of the part rule library
    public class PartRuleNode
    {
        public string Name;
        public string Rule;
    }
}
