/*
 * Lets a collection take in items typed only as the base Entity.
 */
namespace Common.Entities.Base
{
    public interface IEntityCollection
    {
        void AddEntity(Entity entity);
    }
}
