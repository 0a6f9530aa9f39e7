/*
 * How a server area is shown in the list: status 4 marks a newly opened server.
 */
public enum ServerStatus
{
    NEW = 4,    //新服
}
