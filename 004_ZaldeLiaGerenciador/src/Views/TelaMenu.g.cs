    #pragma warning disable 1591

    namespace ZaldeLia.Gerenciador.Views {
        
        
        /// <summary>
        /// TelaMenu
        /// </summary>
        public partial class TelaMenu : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
            
            #line 13 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.ScrollViewer MainScroll;
            
            #line default
            #line hidden
            
            
            #line 135 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtEmpresa;
            
            #line default
            #line hidden
            
            
            #line 147 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.Primitives.UniformGrid StatusCardsGrid;
            
            #line default
            #line hidden
            
            
            #line 211 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtAutomationStatus;
            
            #line default
            #line hidden
            
            
            #line 225 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtAutomationDetail;
            
            #line default
            #line hidden
            
            
            #line 241 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.Button BtnAutomationAction;
            
            #line default
            #line hidden
            
            
            #line 271 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtInternetStatus;
            
            #line default
            #line hidden
            
            
            #line 285 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtInternetDetail;
            
            #line default
            #line hidden
            
            
            #line 313 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtApiStatus;
            
            #line default
            #line hidden
            
            
            #line 327 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtApiDetail;
            
            #line default
            #line hidden
            
            
            #line 347 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtTimezone;
            
            #line default
            #line hidden
            
            
            #line 364 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtTimezoneStatus;
            
            #line default
            #line hidden
            
            
            #line 393 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtLinkStatus;
            
            #line default
            #line hidden
            
            
            #line 406 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtLinkDetail;
            
            #line default
            #line hidden
            
            
            #line 507 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.Primitives.UniformGrid ProcessingCardsGrid;
            
            #line default
            #line hidden
            
            
            #line 520 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtPendentes;
            
            #line default
            #line hidden
            
            
            #line 534 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtFila;
            
            #line default
            #line hidden
            
            
            #line 551 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtComunicacao;
            
            #line default
            #line hidden
            
            
            #line 572 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.Grid UltimoAcoesGrid;
            
            #line default
            #line hidden
            
            
            #line 580 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.Border UltimoPedidoCard;
            
            #line default
            #line hidden
            
            
            #line 592 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtRecebido;
            
            #line default
            #line hidden
            
            
            #line 601 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.TextBlock TxtProcessado;
            
            #line default
            #line hidden
            
            
            #line 609 "..\..\..\..\Views\TelaMenu.xaml"
            internal System.Windows.Controls.Border AcoesRapidasCard;
            
            #line default
            #line hidden
            
            private bool _contentLoaded;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.11.0")]
            public void InitializeComponent() {
                if (_contentLoaded) {
                    return;
                }
                _contentLoaded = true;
                System.Uri resourceLocater = new System.Uri("/ZaldeLia.Gerenciador;V1.18.0.0;component/views/telamenu.xaml", System.UriKind.Relative);
                
                #line 1 "..\..\..\..\Views\TelaMenu.xaml"
                System.Windows.Application.LoadComponent(this, resourceLocater);
                
                #line default
                #line hidden
            }
            
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.11.0")]
            [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
            void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
                switch (connectionId)
                {
                case 1:
                this.MainScroll = ((System.Windows.Controls.ScrollViewer)(target));
                
                #line 13 "..\..\..\..\Views\TelaMenu.xaml"
                this.MainScroll.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.MainScroll_PreviewMouseWheel);
                
                #line default
                #line hidden
                return;
                case 2:
                this.TxtEmpresa = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 3:
                this.StatusCardsGrid = ((System.Windows.Controls.Primitives.UniformGrid)(target));
                
                #line 147 "..\..\..\..\Views\TelaMenu.xaml"
                this.StatusCardsGrid.SizeChanged += new System.Windows.SizeChangedEventHandler(this.StatusCardsGrid_SizeChanged);
                
                #line default
                #line hidden
                return;
                case 4:
                this.TxtAutomationStatus = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 5:
                this.TxtAutomationDetail = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 6:
                this.BtnAutomationAction = ((System.Windows.Controls.Button)(target));
                
                #line 241 "..\..\..\..\Views\TelaMenu.xaml"
                this.BtnAutomationAction.Click += new System.Windows.RoutedEventHandler(this.BtnAutomationAction_Click);
                
                #line default
                #line hidden
                return;
                case 7:
                this.TxtInternetStatus = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 8:
                this.TxtInternetDetail = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 9:
                this.TxtApiStatus = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 10:
                this.TxtApiDetail = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 11:
                this.TxtTimezone = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 12:
                this.TxtTimezoneStatus = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 13:
                this.TxtLinkStatus = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 14:
                this.TxtLinkDetail = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 15:
                
                #line 424 "..\..\..\..\Views\TelaMenu.xaml"
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BtnAtendimento_Click);
                
                #line default
                #line hidden
                return;
                case 16:
                this.ProcessingCardsGrid = ((System.Windows.Controls.Primitives.UniformGrid)(target));
                
                #line 507 "..\..\..\..\Views\TelaMenu.xaml"
                this.ProcessingCardsGrid.SizeChanged += new System.Windows.SizeChangedEventHandler(this.ProcessingCardsGrid_SizeChanged);
                
                #line default
                #line hidden
                return;
                case 17:
                this.TxtPendentes = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 18:
                this.TxtFila = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 19:
                this.TxtComunicacao = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 20:
                this.UltimoAcoesGrid = ((System.Windows.Controls.Grid)(target));
                
                #line 572 "..\..\..\..\Views\TelaMenu.xaml"
                this.UltimoAcoesGrid.SizeChanged += new System.Windows.SizeChangedEventHandler(this.UltimoAcoesGrid_SizeChanged);
                
                #line default
                #line hidden
                return;
                case 21:
                this.UltimoPedidoCard = ((System.Windows.Controls.Border)(target));
                return;
                case 22:
                this.TxtRecebido = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 23:
                this.TxtProcessado = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 24:
                this.AcoesRapidasCard = ((System.Windows.Controls.Border)(target));
                return;
                }
                this._contentLoaded = true;
            }
        }
    }

    #pragma warning restore 1591
