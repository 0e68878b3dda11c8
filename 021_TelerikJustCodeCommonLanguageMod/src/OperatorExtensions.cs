/*
 * Extension methods on Operator that link compound assignments and increment or decrement
 * operators to the plain binary operator they apply. The mapping methods return Operator.None for
 * any operator outside their cases. The two Is checks accept exactly the same sets that the
 * mappings handle.
 */
namespace Telerik.JustCode.CommonLanguageModel
{
    public static class OperatorExtensions
    {
        /// <summary>
        /// Example: PlusAssign gives Plus and RUnsignedShiftAssign gives RUnsignedShift, while Plus
        /// itself gives None.
        /// </summary>
        public static Operator GetArithmeticOperatorFromAssignment(this Operator operatorr)
        {
            switch (operatorr)
            {
                case Operator.StarAssign: return Operator.Star;
                case Operator.MinusAssign: return Operator.Minus;
                case Operator.RemainderAssign: return Operator.Remainder;
                case Operator.DivAssign: return Operator.Div;
                case Operator.PlusAssign: return Operator.Plus;
                case Operator.XorAssign: return Operator.Xor;
                case Operator.OrAssign: return Operator.Or;
                case Operator.AndAssign: return Operator.And;
                case Operator.LShiftAssign: return Operator.LShift;
                case Operator.RSignedShiftAssign: return Operator.RSignedShift;
                case Operator.RUnsignedShiftAssign: return Operator.RUnsignedShift;
                default: return Operator.None;
            }
        }

        /// <summary>
        /// Prefix and postfix forms map alike, so Incr and PostIncr both give Plus; the size of the
        /// step is not represented.
        /// </summary>
        public static Operator GetBinaryFromUnaryOperator(this Operator operatorr)
        {
            switch (operatorr)
            {
                case Operator.Incr:
                case Operator.PostIncr:
                    return Operator.Plus;

                case Operator.Decr:
                case Operator.PostDecr:
                    return Operator.Minus;

                default:
                    return Operator.None;
            }
        }

        /// <summary>
        /// Matches exactly the cases that GetArithmeticOperatorFromAssignment maps, so a true
        /// result guarantees a mapping other than None; the two lists must be kept in step.
        /// </summary>
        public static bool IsCompoundAssignment(this Operator operatorr)
        {
            switch (operatorr)
            {
                case Operator.StarAssign:
                case Operator.MinusAssign:
                case Operator.RemainderAssign:
                case Operator.DivAssign:
                case Operator.PlusAssign:
                case Operator.XorAssign:
                case Operator.OrAssign:
                case Operator.AndAssign:
                case Operator.LShiftAssign:
                case Operator.RSignedShiftAssign:
                case Operator.RUnsignedShiftAssign:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// The same four operators that GetBinaryFromUnaryOperator maps to Plus or Minus.
        /// </summary>
        public static bool IsUnaryIncrOrDecr(this Operator operatorr)
        {
            switch (operatorr)
            {
                case Operator.Decr:
                case Operator.Incr:
                case Operator.PostDecr:
                case Operator.PostIncr:
                    return true;
                default:
                    return false;
            }
        }
    }
}
