namespace DALTAFEN
{
    // The project info; a struct, so the manager resets it in place and hands it by ref.
    public struct ProjectInfo
    {
        public string ProjectID;
        public string ProductType;
        public string SelElementTypeID;
        public string SelBillLibName;

        public void Reset()
        {
            this = new ProjectInfo();
        }
    }
}
