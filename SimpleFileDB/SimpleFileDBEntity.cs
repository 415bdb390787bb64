/*
 * Base for records mapped to fixed-width ASCII text. The first instance of each T gathers
 * PersistentField attributes from T's properties, orders them by Order, and sums their lengths
 * into recordSize. Serialize and Deserialize walk that list through reflection. ReadRecord and
 * UpdateRecord place record n at byte n times recordSize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace SimpleFileDB
{
  public interface ISimpleFileDBEntity<T> : IComparable<T>
  {
    bool IsEmpty
    { get; }
  }

	public abstract class SimpleFileDBEntity<T> : ISimpleFileDBEntity<T>
	{
		/// <summary>
		/// Static per constructed generic type, so each T keeps its own field list and size.
		/// </summary>
		private static List<PersistentField> meta;
		protected static int recordSize;

    public abstract bool IsEmpty { get; }
		public abstract int CompareTo(T other);

		public SimpleFileDBEntity()
		{
			if (meta == null)
			{
				meta = new List<PersistentField>();
				foreach (PropertyInfo property in typeof(T).GetProperties())
				{
					meta.AddRange(property
						.GetCustomAttributes(true)
						.Where(a => a is PersistentField)
						.Cast<PersistentField>());
				}

				meta = meta
					.OrderBy(a => a.Order)
					.ToList();

				recordSize = 0;

				meta.ForEach(f => recordSize += f.FieldLength);
			}
		}

		internal int RecordSize
		{
			get
			{
				return recordSize;
			}
		}

		internal virtual byte[] Serialize()
		{
			StringBuilder builder = new StringBuilder();
			foreach (PersistentField field in meta)
			{
				builder.Append(
					field.Serialize(
						GetType()
						.GetProperty(field.Name)
						.GetValue(this, null)
					)
				);
			}
			
			byte[] value = Encoding.ASCII.GetBytes(builder.ToString());

			// Catches fields written longer or shorter than their declared widths, such as a
			// string over its Size.
			if (value.Length != RecordSize)
			{
				throw new Exception("SimpleFileDBEntity serialization error. RecordSize does not match");
			}

			return value;
		}

		internal virtual void Deserialize(byte[] value)
		{
			int index = 0;

			// ASCII gives one byte per character, so field offsets counted in bytes and in
			// characters match.
			string linha = Encoding.ASCII.GetString(value, 0, value.Length);

			foreach (PersistentField field in meta)
			{
				GetType()
					.GetProperty(field.Name)
					.SetValue(this, field.Deserialize(linha.Substring(index, field.FieldLength)), null);

				index += field.FieldLength;
			}
		}

		internal virtual void ReadRecord(long recordNumber, FileStream fs)
		{
			long position = recordNumber * recordSize;

			// A record past the file end is left unread, so the caller sees an instance with its
			// default property values.
			if (fs.Length < position + recordSize)
			{
				return;
			}

			fs.Seek(position, SeekOrigin.Begin);

			byte[] buffer = new byte[recordSize];
			fs.Read(buffer, 0, recordSize);
			
			this.Deserialize(buffer);
		}

		internal void UpdateRecord(long recordNumber, FileStream fs)
		{
			long position = recordNumber * recordSize;

			// Only existing records can be overwritten; a number at or past the record count
			// throws instead of extending the file.
			if (fs.Length < position + recordSize)
			{
				throw new Exception(String.Format("Update record error. Record {0} not found", recordNumber));
			}
			
			fs.Seek(position, SeekOrigin.Begin);

			byte[] buffer = Serialize();

			fs.Write(buffer, 0, recordSize);
		}
    
	}
}
