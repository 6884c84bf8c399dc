// Stand-in for SQLite4Unity3d's attributes, handed on to sqlite-net-pcl's.
namespace SQLite4Unity3d
{
    public class PrimaryKeyAttribute : SQLite.PrimaryKeyAttribute
    {
    }
}
