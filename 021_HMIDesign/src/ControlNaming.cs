/*
 * Implements the designer's INameCreationService. It generates unique default names for new
 * components and checks names typed by the user. CreateName, IsValidName and ValidateName share no
 * state, and each can be called on its own.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace HMI.Design
{
    internal class ControlNaming : INameCreationService
    {
        /// <summary>
        /// Lower-cases the type name's first letter and appends a counter starting at 1. It then
        /// scans the container until no sited component has that name, so Button with button1 taken
        /// gives button2. A null container accepts the first candidate. Every component in the
        /// container must have a Site.
        /// </summary>
        public string CreateName(IContainer container, Type dataType)
        {
            int i = 1;

            while (true)
            {
                string name = string.Format("{0}{1}{2}",
                                            dataType.Name.Substring(0, 1).ToLower(),
                                            dataType.Name.Substring(1),
                                            i);

                if (container != null)
                {
                    foreach (Component component in container.Components)
                    {
                        if (component.Site.Name == name)
                        {
                            name = null;
                            break;
                        }
                    }
                }
                if (name != null)
                {
                    return name;
                }
                i++;
            }
        }

        /// <summary>
        /// Accepts a letter or underscore first, then only letters, digits and underscores; null,
        /// empty or blank names are false.
        /// </summary>
        public bool IsValidName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return false;
            }
            if (!Char.IsLetter(name, 0) && name[0] != '_')
            {
                return false;
            }
            for (int i = 1; i < name.Length; i++)
            {
                if (!Char.IsLetterOrDigit(name, i) && name[i] != '_')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Accepts the same characters as IsValidName but throws an ArgumentException with a
        /// translated reason. Whitespace gets its own message. A digit is refused only at position
        /// 0, and any other non-letter except '_' is refused.
        /// </summary>
        public void ValidateName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException(ZENLEVIO.Common.Translator.Tr("The name of the component cannot be empty."));
            }
            for (int i = 0; i < name.Length; i++)
            {
                char ch = name[i];
                if (Char.IsWhiteSpace(ch))
                {
                    throw new ArgumentException(ZENLEVIO.Common.Translator.Tr("The name of the component cannot contain whitespace characters."));
                }
                else if (!Char.IsLetter(ch))
                {
                    if (i <= 0 || !Char.IsDigit(ch))
                    {
                        if (ch != '_')
                        {
                            throw new ArgumentException(ZENLEVIO.Common.Translator.Tr("The identifier contains forbidden characters and is not a valid name for the component."));
                        }
                    }
                }
            }
        }
    }
}
