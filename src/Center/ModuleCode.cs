/*
 * Lists the text codes of the platform's modules as string constants, each value being the module
 * name compared elsewhere as plain text.
 */
namespace WelmeVex.Platform.Center
{
    public class ModuleCode
    {
        public const string None = "None";
        public const string Approval = "Approval";
        /// <summary>
        /// The constant is named Mail3, but its value is "Mail", so comparing against
        /// ModuleCode.Mail3 matches the plain text Mail.
        /// </summary>
        public const string Mail3 = "Mail";//다른 Mail이 있음 
        public const string Work = "Work";
        public const string Schedule = "Schedule";
        public const string Contacts = "Contacts";
        public const string UbiTalk = "UbiTalk";
        public const string SNS = "SNS";
        public const string WorkingTime = "WorkingTime";
        public const string Notice = "Notice";
        public const string Management = "Management";
        public const string Eapp = "Eapp";
    }
}
