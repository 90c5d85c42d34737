/*
 * Defines seven field categories, valued zero to six by declaration order.
 */
namespace PelroVo {
    public enum FieldType {
        FUF,

        Fusion,

        CardAlbum,

        Gameplay,

        Lottery,

        Other,

        Forge,
    }
}
