/// <summary>
/// Base for placed items, holding an Entity, a sprite name and a sorting order.
/// </summary>
public abstract class BaseItem
{
    public Entity Entity { get; set; }
    public string SpriteName;
    public int SortingOrder;
    public BaseItem() { }

    public BaseItem(Entity entity, string spriteName, int sortingOrder)
    {
        this.Entity = entity;
        this.SpriteName = spriteName;
        this.SortingOrder = sortingOrder;
    }
    /// <summary>
    /// Builds a new Entity from the source's prefab and type instead of sharing the source's Entity
    /// object. A null copyItem.Entity throws here.
    /// </summary>
    protected BaseItem(BaseItem copyItem)
    {
        Entity = new Entity(copyItem.Entity.Prefab, copyItem.Entity.EntityType);

        SpriteName = copyItem.SpriteName;
        SortingOrder = copyItem.SortingOrder;
    }


}
