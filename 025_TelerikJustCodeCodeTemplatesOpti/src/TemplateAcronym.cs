/*
 * Wraps the short text that names a template and gives it value equality on that text.
 */
using System;

namespace Telerik.JustCode.CodeTemplates.Options
{
  public class TemplateAcronym : IEquatable<TemplateAcronym>
  {
    public TemplateAcronym()
    {
      this.Text = string.Empty;
    }

    public TemplateAcronym(string acronym)
    {
      this.Text = acronym;
    }

    public string Text { get; set; }

    public override int GetHashCode()
    {
      int hash = 17;
      hash = hash * 23 + (!string.IsNullOrEmpty(this.Text) ? this.Text.GetHashCode() : 0);
      return hash;
    }

    public bool Equals(TemplateAcronym value)
    {
      if (object.ReferenceEquals(null, value))
      {
        return false;
      }
      if (object.ReferenceEquals(this, value))
      {
        return true;
      }

      // Unlike the file description and template description comparisons, null and empty text are
      // not equal here, although both give the same hash, 17 * 23.
      return string.Equals(this.Text, value.Text);
    }

    public override bool Equals(object obj)
    {
      var t = obj as TemplateAcronym;
      if (t == null)
      {
        return false;
      }

      return this.Equals(t);
    }
  }
}
