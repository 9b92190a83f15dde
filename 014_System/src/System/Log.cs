/*
 * A scope logger for the wizard and its tasks. "using (new Log())" writes an enter line named
 * after the calling method (or the given title) and a leave line when disposed; lines written in
 * between are indented by the scope depth of their thread. Everything goes to Trace, whose
 * listeners decide where it ends up.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace System
{
    public class Log : IDisposable
    {
        [ThreadStatic]
        static int depth;

        readonly string title;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Log()
            : this(CallerName())
        {
        }

        public Log(string title)
        {
            this.title = title;
            Write("> ", this.title);
            depth++;
        }

        public void Dispose()
        {
            depth--;
            Write("< ", this.title);
        }

        public static void Verbose(string format, params object[] args)
        {
            Write("V ", Format(format, args));
        }

        public static void Debug(string format, params object[] args)
        {
            Write("D ", Format(format, args));
        }

        public static void Warning(string format, params object[] args)
        {
            Write("W ", Format(format, args));
        }

        public static void Exception(Exception ex)
        {
            Write("! ", "EXCEPTION: " + ex);
        }

        /// <summary>
        /// Logs a return code and hands it back, so "return Log.Result(rc);" logs on the way out.
        /// </summary>
        public static int Result(int result)
        {
            Write("= ", "Result = " + result);
            return result;
        }

        static string Format(string format, object[] args)
        {
            // A bare message may hold braces, so it is written as it is.
            return (args == null || args.Length == 0) ? format : string.Format(format, args);
        }

        static void Write(string kind, string text)
        {
            Trace.WriteLine(new string(' ', 2 * Math.Max(depth, 0)) + kind + text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static string CallerName()
        {
            // Frame 0 is this method, 1 the Log() constructor, 2 its caller.
            var method = new StackFrame(2).GetMethod();
            return method == null ? string.Empty : string.Format("[{0}.{1}]", method.DeclaringType?.Name, method.Name);
        }
    }
}
