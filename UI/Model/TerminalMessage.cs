/*
 * A persisted terminal message record with a code, text and number, stored through SimpleFileDB. A
 * record with no code counts as empty, and records sort by Code with string comparison.
 */
using System;
using SimpleFileDB;

namespace UI.Model
{
  public class TerminalMessage : SimpleFileDBEntity<TerminalMessage>
  {
    [PersistentFieldString("Code", 3, 30)]
    public string Code { get; set; }
    
    [PersistentFieldString("Text", 1, 40)]
    public string Text { get; set; }

    [PersistentFieldInt32("Number", 2)]
    public int Number { get; set; }

    public override bool IsEmpty
    {
      get { return String.IsNullOrEmpty(Code); }
    }

    public override int CompareTo(TerminalMessage other)
    {
      return this.Code.CompareTo(other.Code);
    }
  }
}
