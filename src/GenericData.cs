using System;

// Save row of the generic key/value store (table GenericData).
public class GenericData
{
	[SimpleSQL.PrimaryKey]
	public string Name { get; set; }

	public string Value { get; set; }
}
