/*
 * Store for fixed-size records, where a record's byte position is its number times RecordSize. It
 * offers count, in-place update, and linear or binary search; each search records the found index
 * in LastIndex, or -1 when nothing matches.
 */
using System;


namespace SimpleFileDB
{
  public class FileStore<T> : AbstractFileStore<T>
    where T : SimpleFileDBEntity<T>, new()
  {

    private int recordSize;
    public long LastIndex { get; private set; }

    public FileStore(string path) : base(path)
    {
      // Creating a T builds the shared field metadata and record size for the type before any
      // count or search uses it.
      this.recordSize = new T().RecordSize;
    }

    public long Count()
    {
      return fs.Length / recordSize;
    }

    public void UpdateRecord(long recordNumber, T entity)
    {
      entity.UpdateRecord(recordNumber, fs);
    }

    public T Search(T searched)
    {
      long count = 0;
      long end = Count() - 1;
      T entity = default(T);

      while (count <= end)
      {
        entity = Read(count);
        // Read returns null for an empty record, so CompareTo must cope with a null argument.
        int retorno = searched.CompareTo(entity);
        if (retorno == 0)
        {
          LastIndex = count;
          return entity;
        }

        ++count;
      }

      LastIndex = -1;
      return default(T);
    }

    public T BinarySearch(T searched)
    {
      long count = 0;
      long meio = -1;
      long end = Count() - 1;
      T entity = default(T);

      while (count <= end)
      {
        // Requires records sorted ascending by CompareTo; with seven records the first probe is
        // record 3, then record 5 if the target compares greater.
        meio = (count + ((end - count) / 2));
        entity = Read(meio);
        int retorno = searched.CompareTo(entity);
        if (retorno > 0)
        {
          count = (meio + 1);
        }
        else if (retorno < 0)
        {
          end = (meio - 1);
        }
        else
        {
          break;
        }
      }

      if (count <= end)
      {
        LastIndex = meio;
      }
      else
      {
        LastIndex = -1;
      }

      if (count > end)
      {
        return default(T);
      }

      return entity;
    }
  }
}
