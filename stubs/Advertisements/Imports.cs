// Stand-in for the EasyMobile and UMP plugins: the game imports their namespaces and calls nothing, so each
// namespace holds one empty type only so that its `using` compiles.
namespace EasyMobile
{
    public static class EasyMobileImport { }
}

namespace UMP
{
    public static class UmpImport { }
}
