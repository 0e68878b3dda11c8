namespace Telerik.JustCode.CodeTemplates.Options
{
    /// <summary>
    /// Support scope for template.
    /// </summary>
    public class TemplateScope
    {
        /// <summary>
        /// Gets or sets language.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets scopes.
        /// </summary>
        public TemplateScopes Scopes { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateScope" /> class.
        /// </summary>
        public TemplateScope()
            : this(string.Empty, TemplateScopes.None)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateScope"/> class.
        /// </summary>
        /// <param name="scope">A settings object.</param>
        public TemplateScope(TemplateScope scope)
        {
            if (scope != null)
            {
                this.Language = scope.Language;
                this.Scopes = scope.Scopes;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateScope" /> class.
        /// </summary>
        /// <param name="language">Language string</param>
        public TemplateScope(string language)
            : this(language, TemplateScopes.None)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateScope" /> class.
        /// </summary>
        /// <param name="language">Language string</param>
        /// <param name="scopes">Possible scopes</param>
        public TemplateScope(string language, TemplateScopes scopes)
        {
            this.Language = language;
            this.Scopes = scopes;
        }

        /// <summary>
        /// Gets hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            int hashCode = 17;
            hashCode = (hashCode * 23) + (!string.IsNullOrEmpty(this.Language) ? this.Language.GetHashCode() : 0);
            hashCode = (hashCode * 23) + this.Scopes.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Compares two TemplateScopes
        /// </summary>
        /// <param name="value">Other one to match</param>
        /// <returns>True if both templates are equal</returns>
        public bool Equals(TemplateScope value)
        {
            if (ReferenceEquals(null, value))
            {
                return false;
            }

            if (ReferenceEquals(this, value))
            {
                return true;
            }

            return object.Equals(this.Language, value.Language) && this.Scopes.Equals(value.Scopes);
        }

        /// <summary>
        /// Compares two TemplateScopes
        /// </summary>
        /// <param name="obj">Other one to match</param>
        /// <returns>True if both templates are equal</returns>
        public override bool Equals(object obj)
        {
            var option = obj as TemplateScope;
            if (option == null)
            {
                return false;
            }

            return this.Equals(option);
        }
    }
}
