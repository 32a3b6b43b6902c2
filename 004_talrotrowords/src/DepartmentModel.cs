/*
 * A tree node for departments: Nodes starts as an empty list of child nodes, and ParentId defaults
 * to 0.
 */
using System.Collections.Generic;
namespace talrotro.words
{
    public class DepartmentModel
    {
        public DepartmentModel()
        {
            Nodes = new List<DepartmentModel>();
            ParentId = 0;
        }
        public List<DepartmentModel> Nodes { get; set; }
        public int id { get; set; }
        public string deptName { get; set; }
        public int ParentId { get; set; }


    }
}
