using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Jpk.Gateway.Internals
{
    /// <summary>
    /// Lets only the program's own assemblies use the gateway client: they are all signed with one
    /// strong-name key, so the assembly calling into this one must carry the same public key.
    /// </summary>
    static class MethodCallVerifier
    {
        /// <summary>
        /// The caller is the first assembly other than this one on the call stack (this one when
        /// there is none). Throws MemberAccessException when it is unsigned or signed with another key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CheckIfCallingAssemblySignatureIsInfra()
        {
            Assembly own = typeof(MethodCallVerifier).Assembly;
            Assembly caller = new StackTrace().GetFrames().Select(f => f.GetMethod()).Where(m => m != null && m.DeclaringType != null)
                .Select(m => m.DeclaringType.Assembly).FirstOrDefault(a => a != own) ?? own;
            byte[] ownKey = own.GetName().GetPublicKey();
            byte[] callerKey = caller.GetName().GetPublicKey();
            if (ownKey == null || ownKey.Length == 0 || callerKey == null || !ownKey.SequenceEqual(callerKey))
                throw new MemberAccessException("Wywołanie spoza programu zostało odrzucone.");
        }
    }
}
