/*
 * Two enumerations: NodeType names four kinds of source entries, and Node names four image
 * identifiers.
 */
namespace TORTEZA.MailExaminerCommon
{
    public  enum NodeType
    {
        VMFileNode,
        FileNode,
        Mailbox,
        Folder
    }

    public  enum Node
    {
        Image_Anonymous_Proxy,
        Image_Hop_Server,
        Image_Source_IP,
        Image_Destination_IP
    }
}
