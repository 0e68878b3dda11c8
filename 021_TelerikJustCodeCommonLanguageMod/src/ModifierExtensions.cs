/*
 * Extension methods that read and rewrite a Modifiers flag set. Most Is methods report whether any
 * bit of one flag is set, while HasFlag needs every queried bit. GetVisibility keeps only the four
 * access bits and IsLessVisibleThan ranks them. The Make methods swap one access level for another
 * and keep every other modifier.
 */
namespace Telerik.JustCode.CommonLanguageModel
{
    public static class ModifierExtensions
    {
        /// <summary>
        /// True only when every bit of query is set, so a query of None always returns true.
        /// </summary>
        public static bool HasFlag(this Modifiers item, Modifiers query)
        {
            return (item & query) == query;
        }

        /// <summary>
        /// Only item is reduced to its visibility first; other is tested flag by flag. Example:
        /// Internal against Protected gives true. Private against Private|Protected gives false,
        /// because other has the Private bit. No visibility, Public, Private|Protected and any
        /// combination not listed, such as Protected|Internal, all give false.
        /// </summary>
        public static bool IsLessVisibleThan(this Modifiers item, Modifiers other)
        {
            var myVisibility = item.GetVisibility();

            switch (myVisibility)
            {
                case Modifiers.None:
                case Modifiers.Public:
                case Modifiers.Private | Modifiers.Protected:
                    return false;

                case Modifiers.Private:
                    return !IsPrivate(other);
                case Modifiers.Internal:
                    if (IsPublic(other)) return true;
                    if (IsProtected(other)) return true;
                    return false;

                case Modifiers.Protected:
                    return IsPublic(other);
            }

            return false;
        }

        /// <summary>
        /// The result contains only the Public, Protected, Internal and Private bits of item,
        /// possibly several at once.
        /// </summary>
        public static Modifiers GetVisibility(this Modifiers item)
        {
            var visibility = Modifiers.None;
            if (IsPublic(item)) visibility |= Modifiers.Public;
            if (IsProtected(item)) visibility |= Modifiers.Protected;
            if (IsInternal(item)) visibility |= Modifiers.Internal;
            if (IsPrivate(item)) visibility |= Modifiers.Private;

            return visibility;
        }

        /// <summary>
        /// Clears every bit of toDisable; bits that are already clear stay clear.
        /// </summary>
        public static Modifiers DisableFlag(this Modifiers item, Modifiers toDisable)
        {
            return item & ~toDisable;
        }

        public static Modifiers AddFlag(this Modifiers modifiers, Modifiers modifiersToAdd)
        {
            return modifiers | modifiersToAdd;
        }

        /// <summary>
        /// Each Make method clears the other three access bits before setting its own. For example,
        /// Protected|Internal made private becomes plain Private, and the other modifiers stay
        /// intact.
        /// </summary>
        public static Modifiers MakePublic(this Modifiers modifiers)
        {
            return Modifiers.Public | modifiers.DisableFlag(Modifiers.Private | Modifiers.Protected | Modifiers.Internal);
        }

        public static Modifiers MakeProtected(this Modifiers modifiers)
        {
            return Modifiers.Protected | modifiers.DisableFlag(Modifiers.Public | Modifiers.Private | Modifiers.Internal);
        }

        public static Modifiers MakePrivate(this Modifiers modifiers)
        {
            return Modifiers.Private | modifiers.DisableFlag(Modifiers.Public | Modifiers.Protected | Modifiers.Internal);
        }

        public static Modifiers MakeInternal(this Modifiers modifiers)
        {
            return Modifiers.Internal | modifiers.DisableFlag(Modifiers.Public | Modifiers.Private | Modifiers.Protected);
        }

        /// <summary>
        /// The Is checks below test for any shared bit, so a flag value made of several bits
        /// matches when just one of them is present.
        /// </summary>
        public static bool IsInternal(this Modifiers modifiers) { return (modifiers & Modifiers.Internal) != 0; }
        public static bool IsNew(this Modifiers modifiers) { return (modifiers & Modifiers.New) != 0; }
        public static bool IsExtern(this Modifiers modifiers) { return (modifiers & Modifiers.Extern) != 0; }
        public static bool IsOverride(this Modifiers modifiers) { return (modifiers & Modifiers.Override) != 0; }

        public static bool IsSealed(this Modifiers modifiers)
        {
            return (modifiers & Modifiers.Sealed) != 0;
        }

        public static bool IsVirtual(this Modifiers modifiers)
        {
            return (modifiers & Modifiers.Virtual) != 0;
        }

        public static bool IsAsync(this Modifiers modifiers)
        {
            return (modifiers & Modifiers.Async) != 0;
        }

        public static bool IsReadonly(this Modifiers modifiers) { return (modifiers & Modifiers.Readonly) != 0; }

        public static bool IsWriteonly(this Modifiers modifiers)
        {
            return (modifiers & Modifiers.Writeonly) != 0;
        }

        public static bool IsConst(this Modifiers modifiers) { return (modifiers & Modifiers.Const) != 0; }
        public static bool IsRef(this Modifiers modifiers) { return (modifiers & Modifiers.Ref) != 0; }
        public static bool IsOut(this Modifiers modifiers) { return (modifiers & Modifiers.Out) != 0; }
        public static bool IsEvent(this Modifiers modifiers) { return (modifiers & Modifiers.Event) != 0; }
        public static bool IsPublic(this Modifiers modifiers) { return (modifiers & Modifiers.Public) != 0; }

        public static bool IsAspField(this Modifiers modifiers)
        {
            return (modifiers & Modifiers.AspField) != 0;
        }

        public static bool IsUnsafe(this Modifiers modifiers) { return (modifiers & Modifiers.Unsafe) != 0; }
        public static bool IsVolatile(this Modifiers modifiers) { return (modifiers & Modifiers.Volatile) != 0; }
        public static bool IsProtected(this Modifiers modifiers) { return (modifiers & Modifiers.Protected) != 0; }
        public static bool IsPrivate(this Modifiers modifiers) { return (modifiers & Modifiers.Private) != 0; }
        public static bool IsAbstract(this Modifiers modifiers) { return (modifiers & Modifiers.Abstract) != 0; }

        /// <summary>
        /// Unlike the neighbouring checks, this one requires all bits of Interface, which makes a
        /// difference only if that member spans several bits.
        /// </summary>
        public static bool IsInterface(this Modifiers modifiers)
        {
            return modifiers.HasFlag(Modifiers.Interface);
        }

        public static bool IsPartial(this Modifiers modifiers)
        {
            return (modifiers & Modifiers.Partial) != 0;
        }

        public static bool IsStatic(this Modifiers modifiers) { return (modifiers & Modifiers.Static) != 0; }

        public static bool IsWithEvents(this Modifiers modifiers)
        {
            return (modifiers & Modifiers.WithEvents) != 0;
        }

        public static bool IsOverloads(this Modifiers modifiers)
        {
            return (modifiers & Modifiers.Overloads) != 0;
        }
    }
}
