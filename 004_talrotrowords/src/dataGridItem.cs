/*
 * Two row shapes for grids, with every field a string; dataGrid_my_data has the same five fields
 * as dataGrid_data plus biaoqian_cnName and biaoqian_id.
 */
namespace talrotro.words
{
    public class dataGrid_my_data
    {
        public string Department { get; set; }
        public string title { get; set; }
        public string content { get; set; }
        public string Kind { get; set; }

        public string id { get; set; }
        public string biaoqian_cnName { get; set; }
        public string biaoqian_id { get; set; }

    }

    public class dataGrid_data
    {
        public string Department { get; set; }
        public string title { get; set; }
        public string content { get; set; }
        public string Kind { get; set; }

        public string id { get; set; }
    }
}
