// Stand-in for the EasyAR SDK (not EasyAR): the scripts import its namespace and use nothing from it.
namespace EasyAR { }
