/*
 * A plain event payload holding a target, a type name and arbitrary data.
 */
namespace Common
{
    public class EventObj
    {
        public object target;
        public string type;
        public object data;

        
    }
    
}
