/*
 * Enumerates variable-length master records from the start of the file, each read continuing where
 * the previous one left the stream, until ReadRecord reports end of stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace SimpleFileDB {
  public class ComplexEntityFileStore<T, C> : AbstractFileStore<T>, IEnumerable
    where T : SimpleFileDBComplexEntity<T,C>, new()
    where C : SimpleFileDBEntity<C>, new() {
    public ComplexEntityFileStore(String path)
      : base(path) {
    }

    public IEnumerator GetEnumerator() {
      fs.Seek(0, SeekOrigin.Begin);

      long i = 0;

      T entity;
      while ((entity = new T()).ReadRecord(i, fs, false)) {
        yield return entity;
      
        ++i;
      }
    }
  }
}
