/*
 * Pairs a MetadataSource with the macrofilter instance and macrofilter it belongs to.
 * MetadataSourceContext stores both parts without checks, so either can be null.
 * MetadataSourceWithContext rejects a null source or context and exposes both as read-only
 * properties.
 */
using System;
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis
{
    class MetadataSourceContext
    {
        public MetadataSourceContext(MacrofilterInstance sourceParentInstance, Macrofilter sourceMacrofilter)
        {
            SourceParentInstance = sourceParentInstance;
            SourceMacrofilter = sourceMacrofilter;
        }

        public MacrofilterInstance SourceParentInstance { get; }

        public Macrofilter SourceMacrofilter { get; }
    }

    class MetadataSourceWithContext
    {
        public MetadataSourceWithContext(MetadataSource source, MetadataSourceContext context)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            Source = source;
            Context = context;
        }

        /// <summary>
        /// Builds the context from its two parts, so only the source can be rejected here as null.
        /// </summary>
        public MetadataSourceWithContext(MetadataSource source, MacrofilterInstance sourceParentInstance, Macrofilter sourceMacrofilter)
            : this(source, new MetadataSourceContext(sourceParentInstance, sourceMacrofilter))
        {
        }

        public MetadataSource Source { get; }

        public MetadataSourceContext Context { get; }
    }
}
