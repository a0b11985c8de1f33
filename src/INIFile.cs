/*
 * Keeps INI-style settings in memory as a table of named sections, each holding key/value pairs. A
 * constructor stores the file name and calls Open, which empties the table and parses the file
 * line by line. Each line is classified by GetIniLineType, and key lines go into the most recent
 * section. WriteValue and ReadValue then change or query the table, with the int and bool
 * overloads converting through strings, and Save writes the whole table to any path.
 */
using System;
using System.Collections;
using System.IO;

[System.Serializable]
public class INIFile {
	
private string fileName;

private Hashtable sections;

private bool am_sections;

public INIFile(string iniFileName) : base() {
// A new instance starts with the flag false, so the table is always created here, before Open uses
// it.
if (!am_sections) {
sections = new Hashtable();

am_sections = true;
}
fileName = iniFileName;

Open();
}

public INIFile() : base() {
if (!am_sections) {
sections = new Hashtable();

am_sections = true;
}
// With an empty name the File.Exists check in Open fails, so the instance starts with no sections.
fileName = string.Empty;

Open();
}

public void Clear() {
sections = new Hashtable();
}

/// <summary>
/// Returns the section already stored under the name, and creates and stores a new one only when
/// the lookup gives null.
/// </summary>
private INIFileSection AddSection(string sectionName) {
INIFileSection sectionEntry = null;
sectionEntry = (INIFileSection)(Boo.Lang.Runtime.RuntimeServices.Coerce(sections[sectionName], typeof(INIFileSection)));
if (sectionEntry == null) {
sections[sectionName] = new INIFileSection(sectionName);

sectionEntry = (INIFileSection)(Boo.Lang.Runtime.RuntimeServices.Coerce(sections[sectionName], typeof(INIFileSection)));
}		
return sectionEntry;
}

public bool SectionExists(string sectionName) {
INIFileSection thisSection = (INIFileSection)(Boo.Lang.Runtime.RuntimeServices.Coerce(sections[sectionName], typeof(INIFileSection)));
return !(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(thisSection, null));
}

/// <summary>
/// Trims before classifying, so a text of only spaces counts as empty. "[Video]" is a section and
/// ";x" a comment, while "[x" or any other text is a key/value line.
/// </summary>
private iniLineType GetIniLineType(string lineText) {
iniLineType iniLine = iniLineType.empty;
lineText = lineText.Trim();
if (lineText.Length == 0) {
iniLine = iniLineType.empty;
}
else {
if (lineText.StartsWith(";")) {
iniLine = iniLineType.comment;
}
else {
if (lineText.StartsWith("[") && lineText.EndsWith("]")) {
iniLine = iniLineType.section;
}
else {
iniLine = iniLineType.keyValue;
}
}
}
return iniLine;
}

private void Open() {
sections.Clear();

INIFileSection currentSection = null;
if (File.Exists(fileName)) {
StreamReader reader = new StreamReader(fileName, System.Text.Encoding.UTF8);
while (reader.Peek() > -1) {
string thisLine = reader.ReadLine().Trim();
if ((GetIniLineType(thisLine) == iniLineType.section)) {
// Drops the brackets, so "[Video]" becomes "Video" and "[]" becomes a section with an empty name.
thisLine = thisLine.Substring(1, checked(thisLine.Length - 2));
if (!(SectionExists(thisLine))) {
currentSection = AddSection(thisLine);
}
else {
// Only the first occurrence of a section name creates the section; the keys after a repeat go into it.
UnityEngine.Debug.Log("Duplicate section " + thisLine + " in ini!");
currentSection = AddSection(thisLine);
}
}
else {
// Key lines before the first section, and lines without '=', are dropped. Only the whole line is
// trimmed, so "a = b" stores key "a " and value " b". For "a=b=c" only "a" and "b" are kept.
if ((GetIniLineType(thisLine) == iniLineType.keyValue) && currentSection != null && thisLine.Contains("=")) {
string[] split = thisLine.Split(new char[] {
"="[0]});
currentSection.Add(split[0], split[1]);
}
}
}
reader.Close();
}
}

public void Save(String filePath) {
// The target path may differ from the one read in the constructor, and any existing file there is
// replaced.
if (File.Exists(filePath)) {
File.Delete(filePath);
}
FileStream file = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
StreamWriter writer = new StreamWriter(file, System.Text.Encoding.UTF8);

// Sections come out in Hashtable enumeration order, which need not match the order read from the
// file.
foreach (DictionaryEntry sec in sections) {
writer.WriteLine("[" + sec.Key + "]");
INIFileSection section = ((INIFileSection)(Boo.Lang.Runtime.RuntimeServices.Coerce(sec.Value, typeof(INIFileSection))));
foreach (DictionaryEntry keyValue in section.Parameters()) {
writer.WriteLine(keyValue.Key + "=" + keyValue.Value);
}
writer.WriteLine("");
}
writer.Flush();
writer.Close();
}

public ArrayList GetSectionList() {
ArrayList retVal = new ArrayList();
foreach (DictionaryEntry section in sections) {
retVal.Add(section.Key);
}
return retVal;
}

public void Dump() {
foreach (DictionaryEntry sec in sections) {
UnityEngine.Debug.Log("[" + sec.Key + "]");
INIFileSection section = ((INIFileSection)(Boo.Lang.Runtime.RuntimeServices.Coerce(sec.Value, typeof(INIFileSection))));
foreach (DictionaryEntry keyValue in section.Parameters()) {
UnityEngine.Debug.Log(keyValue.Key + "=" + keyValue.Value);
}
}
}

public void WriteValue(string section, string param, string value) {
INIFileSection sectionEntry = null;
if (SectionExists(section)) {
sectionEntry = (INIFileSection)(Boo.Lang.Runtime.RuntimeServices.Coerce(sections[section], typeof(INIFileSection)));
}
else {
sectionEntry = AddSection(section);
}
sectionEntry.Add(param, value);
}

public void WriteValue(string section, string param, int value) {
WriteValue(section, param, value.ToString());
}

public void WriteValue(string section, string param, bool value) {
// Booleans are stored as 1 or 0.
WriteValue(section, param, Convert.ToInt32(value));
}

public string ReadValue(string section, string param, string defaultValue) {
if (!(SectionExists(section))) {
return defaultValue;
}
string retVal = null;
INIFileSection thisSection = (INIFileSection)(Boo.Lang.Runtime.RuntimeServices.Coerce(sections[section], typeof(INIFileSection)));
retVal = thisSection.Get(param, defaultValue);
return retVal;
}

public int ReadValue(string section, string param, int defaultValue) {
return Convert.ToInt32(ReadValue(section, param, defaultValue.ToString()));
}

public bool ReadValue(string section, string param, bool defaultValue) {
// Reads through the int overload, so the default becomes 1 or 0 and any stored nonzero number
// reads as true. A stored value that is not an integer makes Convert.ToInt32 throw.
return Convert.ToBoolean(ReadValue(section, param, Convert.ToInt32(defaultValue)));
}

public void Main() {
}
}
