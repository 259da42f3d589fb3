using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace WelreVio.TemplateManager
{
    /// <summary>
    /// Extra named values for a template; a property of this type in a model adds its entries to
    /// the model's own values.
    /// </summary>
    public class VariableArguments : Dictionary<string, object>
    {
    }

    /// <summary>
    /// One named piece of text whose {{Name}} placeholders are filled when rendered. A placeholder
    /// with no value becomes empty.
    /// </summary>
    public class Template
    {
        private static readonly Regex Placeholder = new Regex(@"\{\{\s*(\w+)\s*\}\}");

        public string Name { get; }
        public string Text { get; }

        public Template(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public string Render()
        {
            return Render(new Dictionary<string, object>());
        }

        public string Render(string name, object value)
        {
            return Render(new Dictionary<string, object> { [name] = value });
        }

        /// <summary>
        /// Fills the placeholders from the model's public properties (or its entries, for a
        /// dictionary).
        /// </summary>
        public string Render(object model)
        {
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (model is IDictionary<string, object> dictionary)
            {
                foreach (var pair in dictionary)
                    values[pair.Key] = pair.Value;
            }
            else if (model != null)
            {
                foreach (PropertyInfo property in model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = property.GetValue(model, null);
                    if (value is VariableArguments arguments)
                    {
                        foreach (var pair in arguments)
                            values[pair.Key] = pair.Value;
                    }
                    values[property.Name] = value;
                }
            }
            return Render(values);
        }

        private string Render(Dictionary<string, object> values)
        {
            var lookup = new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase);
            return Placeholder.Replace(Text, match =>
                lookup.TryGetValue(match.Groups[1].Value, out object value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : "");
        }
    }

    /// <summary>
    /// A set of templates read from one text, each written as
    /// &lt;!--template:NAME--&gt; ... &lt;!--/template--&gt;.
    /// </summary>
    public class Templates
    {
        private static readonly Regex Section = new Regex(@"<!--\s*template:(\w+)\s*-->(.*?)<!--\s*/template\s*-->", RegexOptions.Singleline);

        private readonly Dictionary<string, Template> templates = new Dictionary<string, Template>();

        public static Templates LoadFromString(string text)
        {
            var result = new Templates();
            foreach (Match match in Section.Matches(text ?? ""))
            {
                string name = match.Groups[1].Value;
                result.templates[name] = new Template(name, match.Groups[2].Value);
            }
            return result;
        }

        /// <summary>
        /// An unknown name gives an empty template, so a missing section renders as nothing.
        /// </summary>
        public Template this[string name] => templates.TryGetValue(name, out Template template) ? template : new Template(name, "");

        public string Render(string name, object model)
        {
            return this[name].Render(model);
        }

        public string Render(string name, string parameter, object value)
        {
            return this[name].Render(parameter, value);
        }
    }
}
