/*
 * Serves integer-keyed strings from an embedded resource, filling a static dictionary on first
 * demand. GetString calls Load while the dictionary is empty, and Load parses every record of the
 * resource stream into it. An unknown id comes back as its own decimal text, so callers never
 * receive null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

internal static class ResourceReader
{
	public static string GetString(int id)
	{
		// If Load adds nothing, it runs again on every later call.
		if (ResourceReader.strings.Count == 0)
		{
			ResourceReader.Load();
		}
		if (ResourceReader.strings.ContainsKey(id))
		{
			return ResourceReader.strings[id];
		}
		return id.ToString();
	}

	private static void Load()
	{
		Assembly executingAssembly = Assembly.GetExecutingAssembly();
		ResourceReader.reader = new BinaryReader(executingAssembly.GetManifestResourceStream(executingAssembly.GetName().Name + ".g.resources"));
		// Layout: an Int16 record count, then for each record an Int16-prefixed name and an
		// Int16-prefixed body; the name is read only to skip past it.
		int count = ResourceReader.reader.ReadInt16();
		for (int i = 0; i < count; i++)
		{
			ResourceReader.nameLength = ResourceReader.reader.ReadInt16();
			ResourceReader.nameData = ResourceReader.reader.ReadBytes(ResourceReader.nameLength);
			ResourceReader.entryLength = ResourceReader.reader.ReadInt16();
			ResourceReader.entryData = ResourceReader.reader.ReadBytes(ResourceReader.entryLength);
			string content = new StreamReader(new MemoryStream(ResourceReader.entryData), Encoding.Default).ReadToEnd();
			int start = content.IndexOf('[');
			int end = content.IndexOf(']');
			// Only the text between the first '[' and the first ']' is parsed, as comma-separated
			// id=value pairs, with 1024 subtracted from each id: "[1030=ab, 1031=c=d]" yields 6 to
			// "ab" and 7 to "c=d".
			foreach (string part in content.Substring(start + 1, end - start - 1).Split(','))
			{
				string entry = part.Trim();
				int key = int.Parse(entry.Remove(entry.IndexOf('='))) - 1024;
				string value = entry.Substring(entry.IndexOf('=') + 1);
				// The first occurrence of an id wins; later duplicates are ignored.
				if (!ResourceReader.strings.ContainsKey(key))
				{
					ResourceReader.strings.Add(key, value);
				}
			}
		}
		ResourceReader.reader.Close();
	}

	private static BinaryReader reader;

	private static byte[] entryData;

	private static short nameLength;

	private static int entryLength;

	private static byte[] nameData;

	private static readonly Dictionary<int, string> strings = new Dictionary<int, string>(6);
}
