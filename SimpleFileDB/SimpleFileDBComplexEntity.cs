/*
 * A master record followed by its detail records. On disk each entry is a 16-bit detail count,
 * then the master's fixed fields, then that many fixed-size details. Entries therefore differ in
 * length and can only be located by walking from the start of the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SimpleFileDB {
  public abstract class SimpleFileDBComplexEntity<T, C> : SimpleFileDBEntity<T>
    where C : SimpleFileDBEntity<C>, new() {
    private List<C> detailRecords;
    private int detailRecordSize;

    public SimpleFileDBComplexEntity()
      : base() {
      this.detailRecords = new List<C>();
      detailRecordSize = (new C()).RecordSize;
    }

    public void AddDetail(C detailRecord) {
      detailRecords.Add(detailRecord);
    }
	
	public List<C> Details
	{
		get
		{
			return detailRecords;
		}
		set
		{
			detailRecords= value;
		}
	}

    internal override byte[] Serialize() {
      List<byte> returnValue = new List<byte>();

      returnValue.AddRange(BitConverter.GetBytes((UInt16)detailRecords.Count));
      returnValue.AddRange(base.Serialize());
      detailRecords.ForEach(r => {
        returnValue.AddRange(r.Serialize());
      });

      return returnValue.ToArray();
    }

    /// <summary>
    /// value holds the master fields and the details without the count prefix; details read here
    /// are appended to the existing list.
    /// </summary>
    internal override void Deserialize(byte[] value) {
      byte[] buffer;
      buffer = new byte[recordSize];
      Array.Copy(value, buffer, recordSize);

      base.Deserialize(buffer);

      Int32 startIndex = recordSize;
      buffer = new byte[detailRecordSize];

      // Each pass copies one detail's bytes; for example, with a 30-byte master and 10-byte
      // details, a 50-byte value yields two details.
      while (startIndex < value.Length) {
        C entity = new C();

        Array.Copy(value, startIndex, buffer, 0, detailRecordSize);

        entity.Deserialize(buffer);
        detailRecords.Add(entity);

        startIndex += detailRecordSize;
      }
    }

    internal override void ReadRecord(long recordNumber, FileStream fs) {
      this.ReadRecord(recordNumber, fs, true);
    }

    internal bool ReadRecord(long recordNumber, FileStream fs, bool seekFromBegin) {
      long i = 0;
      byte[] buffer = new byte[2];

      if (seekFromBegin) {
        fs.Seek(0, SeekOrigin.Begin);
        // Skips earlier entries by reading each one's count and jumping past its master and
        // details.
        while (i < recordNumber) {
          fs.Read(buffer, 0, 2);
          UInt16 detailCount = BitConverter.ToUInt16(buffer, 0);

          // Advance to next record
          fs.Seek(recordSize + detailRecordSize * detailCount, SeekOrigin.Current);

          ++i;
        }
      }

      // At end of stream there is no entry to read; the false result ends enumeration.
      if (fs.Position == fs.Length) {
        return false;
      }

      fs.Read(buffer, 0, 2);
      UInt16 numDetails = BitConverter.ToUInt16(buffer, 0);
      byte[] value = new byte[recordSize + detailRecordSize * numDetails];
      fs.Read(value, 0, value.Length);

      this.Deserialize(value);

      return true;
    }
  }
}
