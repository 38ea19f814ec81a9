/*
 * Loads the file named by the first argument through the manager singleton, with the system temp
 * folder as temp path. On failure it exits with 1; otherwise it prints the project fields and
 * collection sizes.
 */
using System;
using System.IO;
using DALTAFEN;

// Loads a DaltaFen file and prints its project; a second argument is kept as the ProductType.
EVDAFENDataMgr mgr = EVDAFENDataMgr.Instance;
if (!mgr.LoadEVDAFENData(args[0], Path.GetTempPath()))
{
    Console.Error.WriteLine("Load failed: " + args[0]);
    return 1;
}
if (args.Length > 1)
{
    mgr.ProductType = args[1];
    // Setting ProductType alone would only change memory; the tests show that a reload drops edits
    // no save wrote.
    mgr.SaveProjectInfo();
    Console.WriteLine("Saved ProductType " + args[1]);
}
Console.WriteLine("ProductType: " + mgr.ProductType);
Console.WriteLine("ProjectGUID: " + mgr.ProjectGUID);
Console.WriteLine("SelectedElementTypeID: " + mgr.SelectedElementTypeID);
Console.WriteLine("SelectedBillLibraryName: " + mgr.SelectedBillLibraryName);
Console.WriteLine("Bill setting keys: " + mgr.SettingBills.Count);
Console.WriteLine("Third-party rules: " + mgr.ExternalBills.Count);
Console.WriteLine("Part rules: " + mgr.PartRuleNodes.Count);
Console.WriteLine("Model parts: " + mgr.ModelPartInfos.Count);
return 0;
