/*
 * Lists the two HTTP request methods, Get and Post, as an enum.
 */
namespace NatsAdmin.Communication.HttpCommunication.Model
{
    public enum RequestMethod
    {
        Get,
        Post
    }
}
