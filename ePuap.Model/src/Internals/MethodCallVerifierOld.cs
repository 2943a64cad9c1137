/*
 * Lets the call proceed only when the public key of this assembly, and of the first other assembly
 * on the stack, equal stored byte arrays; otherwise it throws MemberAccessException. Any exception
 * during the check, such as SequenceEqual given a null key from an unsigned caller, is swallowed
 * and counts as a failed match.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Reflection;

namespace ePuap.Model.Internals
{
    internal class MethodCallVerifierOld
    {
        internal static void CheckIfCallingAssemblySignatureIsInfra()
        {
            byte[] infraPublicKey = new byte[] { 0, 0, 0, 0 };
            byte[] infraRSAPublicKey = new byte[] { 0, 0, 0, 0 };
            bool flag = false;
            try
            {
                Assembly currentAssembly = Assembly.GetExecutingAssembly();
                byte[] publicCurrentAssemblyPublicKey = currentAssembly.GetName().GetPublicKey();
                Assembly callingAssembly = GetCallingAssemblyByStackTrace();
                byte[] callingAssemblyPublicKey = callingAssembly.GetName().GetPublicKey();
                flag = infraPublicKey.SequenceEqual(publicCurrentAssemblyPublicKey) && (infraPublicKey.SequenceEqual(callingAssemblyPublicKey) || infraRSAPublicKey.SequenceEqual(callingAssemblyPublicKey));
            }
            catch
            {
            }
            if (!flag)
                throw new MemberAccessException();
        }

        private static Assembly GetCallingAssemblyByStackTrace()
        {
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            StackTrace stackTrace = new StackTrace();
            StackFrame[] staskFrames = stackTrace.GetFrames();

            // Frames are walked from the innermost outward, so the first frame from another
            // assembly is the nearest outside caller; if there is none, the current assembly is
            // returned.
            foreach (StackFrame sf in staskFrames)
            {
                Assembly callingAssembly = sf.GetMethod().DeclaringType.Assembly;
                if (callingAssembly != currentAssembly)
                    return callingAssembly;
            }
            return currentAssembly;
        }
    }
}
