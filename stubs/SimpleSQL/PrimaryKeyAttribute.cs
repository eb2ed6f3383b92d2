// Stand-in for SimpleSQL.PrimaryKeyAttribute (SimpleSQL, Unity Asset Store SQLite wrapper): marks the key column of a row class; SimpleSQLManager.UpdateTable finds rows by it.
using System;

namespace SimpleSQL
{
	[AttributeUsage(AttributeTargets.Property)]
	public class PrimaryKeyAttribute : Attribute
	{
	}
}
