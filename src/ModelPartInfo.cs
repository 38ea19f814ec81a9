using System.Collections.Generic;

namespace DALTAFEN
{
    // 构件属性信息: one model part and its attributes (name to value)
    public class ModelPartInfo
    {
        public string PartID;
        public Dictionary<string, string> Properties;
    }
}
