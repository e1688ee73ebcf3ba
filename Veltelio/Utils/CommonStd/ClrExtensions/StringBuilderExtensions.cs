using System.Text;
using Veltelio.Utils.CommonStd.Localization;

namespace Veltelio.Utils.CommonStd.ClrExtensions
{
    public static class StringBuilderExtensions
    {
        public static void AppendLine(this StringBuilder builder, string format, params object[] args)
        {
            builder.AppendLine(Translation.VeltelioFormat(format, args));
        }

        /// <summary>
        /// Always uses "\r\n", whatever the OS; a null or empty string adds only the terminator.
        /// </summary>
        public static void AppendLineCrLf(this StringBuilder stringBuilder, string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                stringBuilder.Append("\r\n");
                return;
            }
            stringBuilder.Append(s);
            stringBuilder.Append("\r\n");
        }

        /// <summary>
        /// Unlike AppendLine, this adds the same line terminator for OS regardless of which OS this is running on.
        /// Ansible in particular wants a line terminator of "\n" on its parameter files, no matter which OS 
        /// is running this, Ansible itself will handle compatibility with Windows line termination.
        /// So it explicitly fails if you give it the Windows line termination 
        /// See https://github.com/ansible/ansible/issues/21995 for more information on this
        /// </summary>
        public static void AppendLinuxLine(this StringBuilder builder, string line)
        {
            builder.Append(line + "\n");
        }
    }
}
