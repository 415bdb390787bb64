/*
 * Base store that keeps one read-write FileStream over a path. Open must run before Append or
 * Read, because both use that stream directly. Append writes an entity's serialized bytes at the
 * end of the file. Read builds a fresh T, lets it load itself by record number, and returns null
 * when the result reports IsEmpty.
 */
using System;
using System.IO;

namespace SimpleFileDB
{
	public abstract class AbstractFileStore<T> : IDisposable
		where T : SimpleFileDBEntity<T>
	{
		private string _path;
		protected FileStream fs;

		public AbstractFileStore(string path)
		{
			_path = path;
		}

		public void Open(bool createIfNotExists = true)
		{
			if (!File.Exists(_path) && !createIfNotExists)
			{
				throw new FileNotFoundException("Open File Error: " + _path);
			}

      fs = new FileStream(_path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
		}

		public bool IsOpen
		{
			get
			{
				return fs != null;
			}
		}

		public void Close()
		{
			if (IsOpen)
			{
				fs.Close();
			}
		}

		public void Append(T entity)
		{
			byte[] content = entity.Serialize();
			fs.Seek(0, SeekOrigin.End);
			fs.Write(content, 0, content.Length);
		}

		public T Read(long recordNumber)
		{
			T record = (T)Activator.CreateInstance(typeof(T));
			record.ReadRecord(recordNumber, fs);

			if (record.IsEmpty)
			{
				return null;
			}

			return record;
		}

    public void Dispose()
    {
      Close();
    }
	}
}
