using System;
using System.ComponentModel;

namespace Brimerel.DataImport.Utilities
{
    public enum ImportEventKind { Error, Warning, Exception }

    /// <summary>A message of an import: an error, a warning or an exception that occurred.</summary>
    public class ImportEventArgs : EventArgs
    {
        ImportEventArgs(ImportEventKind kind, string message, Exception exception, bool isFatal)
        {
            Kind = kind;
            Message = message;
            Exception = exception;
            IsFatal = isFatal;
        }

        public ImportEventKind Kind { get; }
        public string Message { get; }
        public Exception Exception { get; }
        public bool IsFatal { get; }

        public static ImportEventArgs GeneralError(string message) => new ImportEventArgs(ImportEventKind.Error, message, null, true);
        public static ImportEventArgs GeneralWarning(string message) => new ImportEventArgs(ImportEventKind.Warning, message, null, false);
        public static ImportEventArgs ErrorOccurred(Exception exception, bool isFatal) =>
            new ImportEventArgs(ImportEventKind.Exception, exception.Message, exception, isFatal);

        public override string ToString() => Kind + ": " + Message;
    }

    public static class ImportHelper
    {
        /// <summary>The longest comment an injection keeps.</summary>
        public const int MaxInjectionCommentLength = 256;

        /// <summary>Raised for every import message; the import tool shows them.</summary>
        public static event EventHandler<ImportEventArgs> ImportEvent;

        public static void RaiseImportEvent(object sender, ImportEventArgs args)
        {
            ImportEvent?.Invoke(sender, args);
        }

        /// <summary>
        /// The comment as an injection keeps it: trimmed, and cut to MaxInjectionCommentLength with a
        /// warning naming the injection when longer.
        /// </summary>
        public static string CheckInjectionComment(object sender, string comment, string injectionName)
        {
            var text = (comment ?? string.Empty).Trim();
            if (text.Length <= MaxInjectionCommentLength)
                return text;
            RaiseImportEvent(sender, ImportEventArgs.GeneralWarning(
                string.Format(Properties.Resources.CommentTruncated, injectionName, MaxInjectionCommentLength)));
            return text.Substring(0, MaxInjectionCommentLength);
        }
    }

    /// <summary>Marks a property of an imported record that becomes a custom field of the same name.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class CustomFieldAttribute : Attribute
    {
        public CustomFieldAttribute(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; }
    }

    static class Localizer
    {
        /// <summary>The text under key in the helpers' resources, else the given default.</summary>
        internal static string Get(string key, string defaultText) =>
            Properties.Resources.ResourceManager.GetString(key, Properties.Resources.Culture) ?? defaultText;
    }

    public class LocalizableCategoryAttribute : CategoryAttribute
    {
        readonly string m_Default;

        public LocalizableCategoryAttribute(string resourceKey, string defaultText) : base(resourceKey)
        {
            m_Default = defaultText;
        }

        protected override string GetLocalizedString(string value) => Localizer.Get(value, m_Default);
    }

    public class LocalizableDisplayNameAttribute : DisplayNameAttribute
    {
        public LocalizableDisplayNameAttribute(string resourceKey, string defaultText)
            : base(Localizer.Get(resourceKey, defaultText)) { }
    }

    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        public LocalizableDescriptionAttribute(string resourceKey, string defaultText)
            : base(Localizer.Get(resourceKey, defaultText)) { }
    }
}
