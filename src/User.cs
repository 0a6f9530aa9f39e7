/*
 * A DescObject subclass with no members beyond its empty constructor.
 */
using LitJson;
using NetPacket;

public class User : DescObject
{
    public User()
    {
    }
}
