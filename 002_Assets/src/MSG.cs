/*
 * MessageCenter 投递的消息：消息名与附带数据。
 */
public class MSG
{
    public string name;
    /// <summary>
    /// Null when sent through the two-argument PostMessage.
    /// </summary>
    public object data;

    public MSG(string name, object data)
    {
        this.name = name;
        this.data = data;
    }
}
