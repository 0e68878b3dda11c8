/*
 * States of the customer experience improvement program; Undefined is its single member.
 */
namespace Telerik.JustCode.CommonSettings
{
    public enum CustomerExperienceImprovementProgramState
    {
        Undefined
    }
}
