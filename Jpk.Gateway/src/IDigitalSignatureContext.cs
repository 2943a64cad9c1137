/*
 * Declares a pair of calls that acquire and release a digital signature context.
 */
namespace Jpk.Gateway
{
    public interface IDigitalSignatureContext
    {
        void AcquireContext();
        void ReleaseContext();
    }
}
