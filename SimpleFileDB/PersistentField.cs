/*
 * Attribute marking an entity property as a fixed-width text field; Order sets its place in the
 * record and FieldLength its character count.
 */
using System;

namespace SimpleFileDB
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public abstract class PersistentField : Attribute
	{
		public int Order { get; private set; }
		public string Name { get; private set; }

    public PersistentField(string name, int order)
    {
      Order = order;
      Name = name;
    }

		public abstract string Serialize(Object fieldValue);
		public abstract Object Deserialize(String fieldValue);

		public abstract int FieldLength { get; }

	}
}
