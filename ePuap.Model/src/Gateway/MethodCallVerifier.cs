using System;
using System.Linq;
using System.Reflection;

namespace ePuap.Gateway
{
    /// <summary>
    /// Lets only the program's own assemblies send documents: they are all signed with one
    /// strong-name key, so the calling assembly must carry the same public key as this one.
    /// </summary>
    public static class MethodCallVerifier
    {
        /// <summary>
        /// Throws MemberAccessException when callingAssembly is unsigned or signed with another key.
        /// </summary>
        public static void VerifyCall(Assembly callingAssembly)
        {
            byte[] ownKey = typeof(MethodCallVerifier).Assembly.GetName().GetPublicKey();
            byte[] callerKey = callingAssembly == null ? null : callingAssembly.GetName().GetPublicKey();
            if (ownKey == null || ownKey.Length == 0 || callerKey == null || !ownKey.SequenceEqual(callerKey))
                throw new MemberAccessException("Wywołanie spoza programu zostało odrzucone.");
        }
    }
}
