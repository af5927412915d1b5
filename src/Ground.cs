/// <summary>
/// Tiled item tagged with a ground type. Building one from a TiledItem alone gives it RaisedGround.
/// </summary>
public class Ground : TiledItem
{
    public GroundTypeEnum GroundType;

    public Ground(TiledItem tiledItem) : this(GroundTypeEnum.RaisedGround, tiledItem){ }

    public Ground(GroundTypeEnum groundType, TiledItem tiledItem) : base(tiledItem)
    {
        GroundType = groundType;
    }

}
