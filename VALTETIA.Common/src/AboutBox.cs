/*
 * Declares an about-box contract and an allocator exposing one instance.
 */
namespace VALTETIA.Common
{
    public interface IAboutBox
    {
        void Display();
    }

    public interface IAboutBoxAllocator
    {
        IAboutBox AboutBox
        { get; }
    }
}
