namespace Telerik.JustCode.CodeStyleSettings.General
{
    /// <summary>
    /// Represents a bool value that can be learned and fixed from a stream of bool values. 
    /// </summary>    
    public class LearnableBoolCodeStyleOption : LearnableCodeStyleOption<bool>
    {        
        public static implicit operator LearnableBoolCodeStyleOption(bool value)
        {
            return new LearnableBoolCodeStyleOption { Value = value };
        }

        // ToString(true) returns "True", while ToLower reuturns "true",
        // the setting configuration file recognizes only the lower case
        protected override string GetStringForValue(bool value)
        {
            return value.ToString().ToLowerInvariant();
        }

        protected override bool GetValueForString(string stringRep)
        {
            return bool.Parse(stringRep);
        }

        private int? falseCount;
        private int? trueCount;

        public override void Learn(bool value)
        {
            if (falseCount == null)
            {
                falseCount = 0;
            }
            if (trueCount == null)
            {
                trueCount = 0;
            }
            if (value)
            {
                trueCount = trueCount + 1;
            }
            else
            {
                falseCount = falseCount + 1;
            }
        }

        public override void SetToLearnedValue()
        {
            if (trueCount > falseCount)
            {
                Value = true;
            }
            else if (falseCount > trueCount)
            {
                Value = false;
            }
        }
    }
}
