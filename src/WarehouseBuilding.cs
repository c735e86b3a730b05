/// <summary>
/// A building whose store holds the farm's stock; warehouses are where resources are fetched and
/// delivered.
/// </summary>
public class WarehouseBuilding : Building
{
}
