namespace WICReaderCE
{
    /// <summary>
    /// A file of the card's tree. Path runs from the MF down to the file's parent.
    /// </summary>
    internal class File
    {
        public File(string fileName, FILEID fileId, FileType fileType, int recordLength, string readAccessCode, string updateAccessCode, ushort[] path)
        {
            this.FileName = fileName;
            this.FileId = (ushort)fileId;
            this.FileType = fileType;
            this.RecordLength = recordLength;
            this.ReadAccessCode = new AccessCode(readAccessCode);
            this.UpdateAccessCode = new AccessCode(updateAccessCode);
            this.Path = path;
        }

        public string FileName { get; private set; }
        public ushort FileId { get; private set; }
        public FileType FileType { get; private set; }
        public int RecordLength { get; private set; }
        public AccessCode ReadAccessCode { get; private set; }
        public AccessCode UpdateAccessCode { get; private set; }
        public ushort[] Path { get; private set; }

        /// <summary>
        /// True for the MF and the DFs.
        /// </summary>
        public bool MasterFile
        {
            get { return FileType == FileType.Master || FileType == FileType.Dedicated; }
        }
    }
}
