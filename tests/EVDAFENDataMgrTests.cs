/*
 * Tests the manager against real files in a fresh temp folder for each test. The constructor loads
 * a.dfn there. A test edits and saves one piece, then Reload loads b.dfn and a.dfn again, so the
 * values asserted come from the file and not from memory. Dispose deletes the folder with
 * everything in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace DALTAFEN.Tests
{
    // The manager is a singleton: its tests stay in this one class, run one at a time.
    public class EVDAFENDataMgrTests : IDisposable
    {
        /// <summary>
        /// This is the same shared instance in every test; each constructor's load replaces
        /// whatever an earlier test left in it.
        /// </summary>
        private readonly EVDAFENDataMgr m_mgr = EVDAFENDataMgr.Instance;
        /// <summary>
        /// A new uniquely named folder per test instance, so a.dfn never exists before the
        /// constructor's load.
        /// </summary>
        private readonly string m_folder = Directory.CreateTempSubdirectory().FullName;

        public EVDAFENDataMgrTests()
        {
            // The test expects a path with no file yet to load as a new, empty project.
            Assert.True(Load("a.dfn"));
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        private bool Load(string name)
        {
            return m_mgr.LoadEVDAFENData(Path.Combine(m_folder, name), m_folder);
        }

        // Loads another file, then this one again.
        private void Reload()
        {
            // Loading b.dfn in between makes the manager drop a.dfn's state in memory; && skips
            // the second load if the first fails.
            Assert.True(Load("b.dfn") && Load("a.dfn"));
        }

        private string[] ProjectInfo()
        {
            // The order here matches the expected arrays below.
            return new[] { m_mgr.ProductType, m_mgr.ProjectGUID, m_mgr.SelectedElementTypeID, m_mgr.SelectedBillLibraryName };
        }

        [Fact]
        public void NewFileLoadsEmpty()
        {
            // The collections are expected to be empty and not null, because a missing row reads
            // as new T().
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { m_mgr.SettingBills.Count, m_mgr.ExternalBills.Count, m_mgr.PartRuleNodes.Count, m_mgr.ModelPartInfos.Count });
            Assert.All(ProjectInfo(), Assert.Null);
        }

        [Fact]
        public void SaveProjectInfoKeepsIt()
        {
            m_mgr.ProductType = "door";
            m_mgr.ProjectGUID = "guid";
            m_mgr.SelectedElementTypeID = "wall";
            m_mgr.SelectedBillLibraryName = "lib";
            m_mgr.SaveProjectInfo();
            Reload();
            // Each of the four fields is expected to survive the save and the reload.
            Assert.Equal(new[] { "door", "guid", "wall", "lib" }, ProjectInfo());
        }

        [Fact]
        public void SaveSettingBillKeepsThem()
        {
            m_mgr.SettingBills["in"] = new List<SettingBill> { new SettingBill { Name = "a", IsChecked = true } };
            m_mgr.SettingBills["out"] = new List<SettingBill> { new SettingBill { Name = "b" } };
            m_mgr.SaveSettingBill();
            Reload();
            // The expected string relies on the reloaded dictionary listing "in" before "out", as
            // they were added.
            Assert.Equal("in a True,out b False", string.Join(",", m_mgr.SettingBills.Select(p => p.Key + " " + p.Value[0].Name + " " + p.Value[0].IsChecked)));
        }

        [Fact]
        public void SaveExternalBillKeepsThem()
        {
            m_mgr.ExternalBills.AddRange(new[] { new ExternalBill { Code = "1", Name = "a" }, new ExternalBill { Code = "2", Name = "b" } });
            m_mgr.SaveExternalBill();
            Reload();
            Assert.Equal("1a,2b", string.Join(",", m_mgr.ExternalBills.Select(b => b.Code + b.Name)));
        }

        [Fact]
        public void SavePartRuleNodeKeepsThem()
        {
            m_mgr.PartRuleNodes.AddRange(new[] { new PartRuleNode { Name = "a", Rule = "1" }, new PartRuleNode { Name = "b", Rule = "2" } });
            m_mgr.SavePartRuleNode();
            Reload();
            Assert.Equal("a1,b2", string.Join(",", m_mgr.PartRuleNodes.Select(r => r.Name + r.Rule)));
        }

        [Fact]
        public void SaveModelPartInfoKeepsThem()
        {
            m_mgr.ModelPartInfos.Add(new ModelPartInfo { PartID = "a", Properties = new Dictionary<string, string> { { "x", "1" } } });
            m_mgr.ModelPartInfos.Add(new ModelPartInfo { PartID = "b", Properties = new Dictionary<string, string> { { "y", "2" } } });
            m_mgr.SaveModelPartInfo();
            Reload();
            // Joining the pairs uses KeyValuePair's text form, so x with 1 prints as "[x, 1]".
            Assert.Equal("a[x, 1],b[y, 2]", string.Join(",", m_mgr.ModelPartInfos.Select(p => p.PartID + string.Join(",", p.Properties))));
        }

        [Fact]
        public void EditsThatNoSaveWroteAreGoneAfterReload()
        {
            // The second save replaces the row that the first wrote.
            m_mgr.ExternalBills.Add(new ExternalBill());
            m_mgr.SaveExternalBill();
            m_mgr.ExternalBills.Add(new ExternalBill());
            m_mgr.SaveExternalBill();
            m_mgr.ProductType = "unsaved";
            Reload();
            // The count is 2 and not 3, since each save writes the whole list and the second row
            // replaced the first.
            Assert.Equal(2, m_mgr.ExternalBills.Count);
            // ProductType was changed but never saved, so the file still holds null.
            Assert.Null(m_mgr.ProductType);
        }

        [Fact]
        public void FailedLoadLeavesNothingOfThePreviousProject()
        {
            // This is a plain text file with the database extension, which SQLite cannot open as a
            // database.
            File.WriteAllText(Path.Combine(m_folder, "text.dfn"), "no database");
            m_mgr.ProductType = "previous";
            List<ExternalBill> held = m_mgr.ExternalBills;
            held.Add(new ExternalBill());
            Assert.False(Load("text.dfn"));
            // The list held from before must be emptied, not only dropped, so old references see
            // nothing of the previous project.
            Assert.Empty(held);
            Assert.True(m_mgr.SettingBills == null && m_mgr.ExternalBills == null && m_mgr.PartRuleNodes == null && m_mgr.ModelPartInfos == null);
            Assert.All(ProjectInfo(), Assert.Null);
            // A path inside a folder that does not exist must fail as well.
            Assert.False(Load("missing/a.dfn"));
        }
    }
}
