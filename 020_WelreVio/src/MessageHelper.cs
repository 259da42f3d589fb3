/*
 * Builds the translated bullet-list texts shown when an edit breaks connections, leaves input
 * arrays unsynchronized, involves invalid program items, or would move a macrofilter to another
 * module or access level. Each method starts from an intro or heading and adds one "• " line per
 * item. Most of them cap the list, summarise the rest as "and N more." and, where needed, close
 * with a continue question. The methods share no state; GetMacrofilterChangeModuleAccessMessage
 * returns null when nothing blocks the change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WelreVio.Repository;
using ZENLEVIO.Common;
using WelreVio.Program;
using Garmetra;
using WelreVio.ProgramAnalysis;

namespace WelreVio
{
    public static class MessageHelper {
        /// <summary>
        /// Lists at most maxConnectionListed locations; with 10 connections and the default of 8,
        /// eight bullets are followed by "and 2 more." and then the translated continue question.
        /// </summary>
        private static string PrepareBrokenConnectionsMessage(IList<Connection> connections, string intro, int maxConnectionListed = 8) {
            var message = new StringBuilder(intro);
            message.AppendFormat("\n\n");
            for (int i = 0; i < connections.Count && i < maxConnectionListed; ++i)
                message.AppendFormat("• {0}\n\n", connections[i].FullLocationDescription);
            if (connections.Count > maxConnectionListed)
                message.AppendFormat("{0}\n", string.Format(Translator.Tr("and {0} more."), connections.Count - maxConnectionListed));

            message.AppendLine();
            message.AppendLine(Translator.Tr("Do you want to continue?"));

            return message.ToString();
        }

        /// <summary>
        /// Only entries among the first maxProblemsListed that are not Synchronized get a bullet,
        /// while the "and N more." count is taken over the whole list. A non-empty
        /// doYouWantToContinueMessage replaces the default question.
        /// </summary>
        private static string PrepareArraySyncProblemsMessage(IList<InputsArraySynchronization> arraySyncProblems, string intro,
            int maxProblemsListed = 4, string doYouWantToContinueMessage = null) {

            var message = new StringBuilder(intro);
            message.Append("\n\n");
            for (int i = 0; i < arraySyncProblems.Count && i < maxProblemsListed; ++i) {
                InputsArraySynchronization arraySyncProblem = arraySyncProblems[i];
                if (arraySyncProblem.SynchronizationState != ArraysSynchronization.Synchronized) {
                    message.AppendFormat("• {0}\n\n", arraySyncProblem.ProblemLocation);
                }
            }
            if (arraySyncProblems.Count > maxProblemsListed)
                message.AppendFormat("{0}\n", string.Format(Translator.Tr("and {0} more."), arraySyncProblems.Count - maxProblemsListed));

            message.AppendLine();
            if (!string.IsNullOrEmpty(doYouWantToContinueMessage)) {
                message.AppendLine(doYouWantToContinueMessage);
            }
            else {
                message.AppendLine(Translator.Tr("Do you want to continue?"));
            }

            return message.ToString();
        }

		/// <summary>
		/// Each item starts on a new line, or after a blank line when doubleEndOfLines is set, and
		/// reads "• description: location". Once maxItemsListed items are written, the next line
		/// says "and N more." and the loop stops, so 5 items with a limit of 3 give three bullets
		/// and "and 2 more.". A null limit lists every item, and the text ends without a trailing
		/// newline.
		/// </summary>
		public static string GetInvalidItemsMessage(
			IList<Program.IProgramProblem> invalidItems, 
			string intro, 
			bool doubleEndOfLines, 
			int? maxItemsListed = null) {

			StringBuilder invalidMessage = new StringBuilder();

			invalidMessage.Append( intro );
			int counter = 0;

			foreach (Program.IProgramProblem c in invalidItems) {
				invalidMessage.Append( "\n" );
				if ( doubleEndOfLines ) { invalidMessage.Append( "\n" ); }
				if ( maxItemsListed != null && counter >= maxItemsListed.Value ) {
					invalidMessage.Append ( string.Format( Translator.Tr( "and {0} more." ), invalidItems.Count - maxItemsListed.Value ) );
					break;
				}

				string message = c.ProblemDescription + ": " + c.ProblemLocation;
				invalidMessage.Append( string.Format ( "• {0}", message ));
				counter += 1;
			}

			return invalidMessage.ToString();
		}

        /// <summary>
        /// Returns null when neither the parent module nor the access changes, or when the
        /// dependency query finds nothing. Otherwise the heading is followed by groups in a fixed
        /// order: macrofilters that use this one, then the private macrofilters, global parameters
        /// and queues it uses. Each bullet names the item and its module.
        /// </summary>
        public static string GetMacrofilterChangeModuleAccessMessage(Macrofilter macro, ProgramModule newParentModule, MacroAccess newAccess) {
            if (macro.ParentModule == newParentModule && macro.Access == newAccess) {
                return null;
            }

            List<Macrofilter> invalidMacros;
            List<Macrofilter> invalidVirtualMacros;
            List<GlobalParameterBase> globals;
            List<QueuePort> queues;
            macro.GetDependentsAfterModuleAccessChange(newParentModule, newAccess, out invalidMacros, out invalidVirtualMacros, out globals, out queues);

            if (invalidMacros.Count == 0 && invalidVirtualMacros.Count == 0 && globals.Count == 0 && queues.Count == 0) {
                return null;
            }

            var message = new StringBuilder();
            message
                .AppendLine(Translator.Tr("Unable to change macrofilter parent module or access, because of the following dependencies:"))
                .AppendLine();
            foreach (Macrofilter invalidFilter in invalidMacros) {
                message
                        .AppendFormat("• Used by macrofilter {0} in module {1}.", invalidFilter.Name, invalidFilter.ParentModule.Name)
                        .AppendLine()
                        .AppendLine();
            }
            foreach (Macrofilter invalidMacro in invalidVirtualMacros) {
                message
                    .AppendFormat("• Using private macrofilter {0} in module {1}.", invalidMacro.Name, invalidMacro.ParentModule.Name)
                    .AppendLine()
                    .AppendLine();
            }
            foreach (GlobalParameterBase invalidGlobalOrConstant in globals) {
                message
                    .AppendFormat("• Using private global parameter {0} in module {1}.", invalidGlobalOrConstant.Name, invalidGlobalOrConstant.ParentModule.Name)
                    .AppendLine()
                    .AppendLine();
            }

            foreach (QueuePort invalidQueue in queues) {
                message
                    .AppendFormat("• Using private queue {0} in module {1}.", invalidQueue.Name, invalidQueue.ParentModule.Name)
                    .AppendLine()
                    .AppendLine();
            }

            return message.ToString();
        }
    }
}
