/*
 * Holds one process-wide copy of a project's data read through RWDaltaFen: the project info,
 * string-keyed bill settings, external bills, part rule nodes and model part info. LoadEVDAFENData
 * opens the store and reads all five sets into fields. The properties then hand out those same
 * objects for reading and editing, and each Save method writes one set back through the same
 * RWDaltaFen instance. Loading has to come first, since the collections stay null until a load
 * succeeds. Loading another project first empties and drops the previous collections.
 */
using System.Collections.Generic;

namespace DALTAFEN
{
    public class EVDAFENDataMgr
    {
        /// <summary>
        /// Created on the first access of Instance and kept from then on, so every caller shares
        /// the same fields.
        /// </summary>
        private static EVDAFENDataMgr instance;
        /// <summary>
        /// A single reader-writer serves the load and every Save method.
        /// </summary>
        private RWDaltaFen m_RWDaltaFen;
        private ProjectInfo m_projectInfo;
        private List<ExternalBill> m_externalBillList;
        private List<PartRuleNode> m_partRuleNodeList;
        private List<ModelPartInfo> m_modelPartInfoList;
        private Dictionary<string, List<SettingBill>> m_settingBillDic;

        public static EVDAFENDataMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EVDAFENDataMgr();
                }
                return instance;
            }
        }

        private EVDAFENDataMgr()
        {
            m_RWDaltaFen = new RWDaltaFen();
        }

        /// <summary>
        /// Returns true after a good load and false when InitDaltaFen fails; the collections then
        /// stay null and the project info stays reset.
        /// </summary>
        public bool LoadEVDAFENData(string daltaFenPath, string tempPath)
        {
            // Clearing before InitDaltaFen means a failed open leaves no data from the previous
            // project behind.
            ClearDBData();
            if (m_RWDaltaFen.InitDaltaFen(daltaFenPath, tempPath))
            {
                // The project info is filled through an out argument, which replaces the value
                // reset by ClearDBData. The four collections below are stored exactly as each read
                // call returns them.
                m_RWDaltaFen.ReadProjectInfo(out m_projectInfo);
                m_settingBillDic = m_RWDaltaFen.ReadBillSetting();
                m_externalBillList = m_RWDaltaFen.ReadExternalBill();
                m_partRuleNodeList = m_RWDaltaFen.ReadPartRuleLib();
                m_modelPartInfoList = m_RWDaltaFen.ReadModelPartInfo();
                return true;
            }
            return false;
        }

        // 保存项目信息
        public void SaveProjectInfo()
        {
            // 保存到数据库
            m_RWDaltaFen.WriteProjectInfo(ref m_projectInfo);
        }
        // 保存清单配置设置(内外类别过滤设置等)
        public void SaveSettingBill()
        {
            // 保存到数据库
            m_RWDaltaFen.WriteBillSetting(m_settingBillDic);
        }
        // 保存三方规则
        public void SaveExternalBill()
        {
            // 保存到数据库
            m_RWDaltaFen.WriteExternalBill(m_externalBillList);
        }
        // 保存构件生成规则
        public void SavePartRuleNode()
        {
            // 保存到数据库
            m_RWDaltaFen.WritePartRuleLib(m_partRuleNodeList);
        }

        // 保存构件属性信息
        public void SaveModelPartInfo()
        {
            // 保存到数据库
            m_RWDaltaFen.WriteModelPartInfo(m_modelPartInfoList);
        }
        #region 属性
        /// <summary>
        /// These four properties read and write fields of m_projectInfo directly. Their changes
        /// reach the store only when SaveProjectInfo is called.
        /// </summary>
        public string ProductType
        {
            get
            {
                return m_projectInfo.ProductType;
            }
            set
            {
                m_projectInfo.ProductType = value;
            }
        }
        public string ProjectGUID
        {
            get
            {
                return m_projectInfo.ProjectID;
            }
            set
            {
                m_projectInfo.ProjectID = value;
            }
        }
        public string SelectedElementTypeID
        {
            get
            {
                return m_projectInfo.SelElementTypeID;
            }
            set
            {
                m_projectInfo.SelElementTypeID = value;
            }
        }
        public string SelectedBillLibraryName
        {
            get
            {
                return m_projectInfo.SelBillLibName;
            }
            set
            {
                m_projectInfo.SelBillLibName = value;
            }
        }
        /// <summary>
        /// The collection getters return the held reference, not a copy, so a caller that edits the
        /// returned list changes what the matching Save method writes. The setters replace the
        /// reference outright.
        /// </summary>
        public List<ExternalBill> ExternalBills
        {
            get
            {
                return m_externalBillList;
            }
            set
            {
                m_externalBillList = value;
            }
        }
        public List<PartRuleNode> PartRuleNodes
        {
            get
            {
                return m_partRuleNodeList;
            }
            set
            {
                m_partRuleNodeList = value;
            }
        }
        public List<ModelPartInfo> ModelPartInfos
        {
            get
            {
                return m_modelPartInfoList;
            }
            set
            {
                m_modelPartInfoList = value;
            }
        }
        public Dictionary<string, List<SettingBill>> SettingBills
        {
            get
            {
                return m_settingBillDic;
            }
            set
            {
                m_settingBillDic = value;
            }
        }
        #endregion

        /// <summary>
        /// Called only from LoadEVDAFENData, before the store is opened.
        /// </summary>
        private void ClearDBData()
        {
            m_projectInfo.Reset();

            if(m_settingBillDic != null)
            {
                // Clearing before dropping the reference also empties the object for any caller
                // still holding it from a property getter, so old-project entries do not survive
                // there. The same applies to the three lists below.
                m_settingBillDic.Clear();
                m_settingBillDic = null;
            }
            if (m_externalBillList != null)
            {
                m_externalBillList.Clear();
                m_externalBillList = null;
            }
            if (m_partRuleNodeList != null)
            {
                m_partRuleNodeList.Clear();
                m_partRuleNodeList = null;
            }
            if (m_modelPartInfoList != null)
            {
                m_modelPartInfoList.Clear();
                m_modelPartInfoList = null;
            }
        }
    }
}
