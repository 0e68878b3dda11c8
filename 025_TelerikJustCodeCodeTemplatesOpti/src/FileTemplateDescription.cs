/*
 * Holds one file of a file template: its default name, default location, text content and content
 * language. It compares by value, and a null string and an empty string count as the same.
 */
using System;

namespace Telerik.JustCode.CodeTemplates.Options
{
  public class FileTemplateDescription : IEquatable<FileTemplateDescription>
  {
    public string DefaultFileName { get; set; }

    public string DefaultLocation { get; set; }

    public string Text { get; set; }

    public string ContentLanguage { get; set; }

    /// <summary>
    /// Every field starts as an empty string, which the equality rules treat the same as null.
    /// </summary>
    public FileTemplateDescription()
      : this(string.Empty, string.Empty, string.Empty, string.Empty)
    {
    }

    /// <summary>
    /// Copies the four strings into a separate instance. A null source throws
    /// NullReferenceException when its properties are read.
    /// </summary>
    public FileTemplateDescription(FileTemplateDescription source)
      : this(source.DefaultFileName, source.DefaultLocation, source.Text, source.ContentLanguage)
    {
    }

    public FileTemplateDescription(string defaultFileName, string defaultLocation, string text, string contentLanguage)
    {
      this.DefaultFileName = defaultFileName;
      this.DefaultLocation = defaultLocation;
      this.Text = text;
      this.ContentLanguage = contentLanguage;
    }

    public bool Equals(FileTemplateDescription value)
    {
      if (object.ReferenceEquals(null, value))
      {
        return false;
      }
      if (object.ReferenceEquals(this, value))
      {
        return true;
      }

      return this.TextualEquals(this.DefaultFileName, value.DefaultFileName)
             && this.TextualEquals(this.DefaultLocation, value.DefaultLocation)
             && this.TextualEquals(this.Text, value.Text)
             && this.TextualEquals(this.ContentLanguage, value.ContentLanguage);
    }

    private bool TextualEquals(string value1, string value2)
    {
      // Null and empty are interchangeable here, so (null, "") is equal. ("a", "A") is not equal,
      // since string == is an ordinal, case-sensitive comparison.
      if (string.IsNullOrEmpty(value1) && string.IsNullOrEmpty(value2))
      {
        return true;
      }

      return value1 == value2;
    }

    public override bool Equals(object obj)
    {
      var t = obj as FileTemplateDescription;
      if (t == null)
      {
        return false;
      }

      return this.Equals(t);
    }

    public override int GetHashCode()
    {
      int hash = 17;
      // Null and empty strings both add 0, so instances that TextualEquals treats as equal also
      // hash the same.
      hash = hash * 23 + (!string.IsNullOrEmpty(this.DefaultFileName) ? this.DefaultFileName.GetHashCode() : 0);
      hash = hash * 23 + (!string.IsNullOrEmpty(this.DefaultLocation) ? this.DefaultLocation.GetHashCode() : 0);
      hash = hash * 23 + (!string.IsNullOrEmpty(this.Text) ? this.Text.GetHashCode() : 0);
      hash = hash * 23 + (!string.IsNullOrEmpty(this.ContentLanguage) ? this.ContentLanguage.GetHashCode() : 0);
      return hash;
    }
  }
}
