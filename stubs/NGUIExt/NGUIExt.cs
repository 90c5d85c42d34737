// Stand-in for the NGUI extension classes (NGUIExt.SpriteAlignmentExt, NGUIExt.UIExt): src names them in `using`
// aliases only and calls no member of them.
namespace NGUIExt
{
    public static class SpriteAlignmentExt { }

    public static class UIExt { }
}
