namespace talrotro.config
{
    //每个页面都实现：导航完成后 MainWindow 把导航附带的数据交给页面
    public interface IBasePage
    {
        void SetExtraData(object ExtraData);
    }
}
