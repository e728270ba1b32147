/*
 * Shows live Wiimote data in a WPF window and sends LED and rumble commands back to the
 * controller. The constructor subscribes to the controller's change event, connects, and asks for
 * IR plus accelerometer reports. Each report is copied into plain fields under a shared mutex.
 * Once per rendered frame, the rendering handler takes the same mutex and pushes those fields into
 * the controls: IR dots on a canvas, text readouts, acceleration bars, button toggles and battery
 * level. Checkbox and radio handlers change display flags, the LED set or rumble, and the flags
 * are read on the next frame.
 */
using System;
using System.Windows.Controls;
using WiimoteLib;
using System.Windows;
using System.Windows.Media;
using System.Threading;

namespace WiiMoteTestingApplication
{
	/// <summary>
	/// Interaction logic for Window1.xaml
	/// </summary>

	public partial class Window1 : Window
	{
        
        #region Variable Decleration
            /// <summary>
            /// Controller handle, created and connected in the constructor and then used by the LED
            /// and rumble handlers.
            /// </summary>
            Wiimote wm;
            /// <summary>
            /// Guards every field the report handler writes, so a frame never reads a half-updated
            /// report.
            /// </summary>
            Mutex m = new Mutex();
            /// <summary>
            /// Raw IR coordinates of the first and second dot and of their midpoint, as reported
            /// and before scaling to the canvas.
            /// </summary>
            Point point1 = new Point(0.0, 0.0);
            Point point2 = new Point(0.0, 0.0);
            Point midPoint = new Point(0.0, 0.0);
            /// <summary>
            /// Latest accelerometer readings per axis; each one drives a text readout and a pair of
            /// positive and negative bars.
            /// </summary>
            private Single AccelX = 0f;
            private Single AccelY = 0f;
            private Single AccelZ = 0f;
            /// <summary>
            /// Raw battery value, which displayWiiData shows directly on a bar and as a percentage
            /// of 256.
            /// </summary>
            private Single BatteryMeter = 0.0f;
            /// <summary>
            /// On or off state of the four controller LEDs, kept here because SetLEDs always takes
            /// all four at once.
            /// </summary>
            private bool Light1 = false;
            private bool Light2 = false;
            private bool Light3 = false;
            private bool Light4 = false;
            /// <summary>
            /// Button states from the latest report, mirrored into toggle controls each frame.
            /// </summary>
            private bool Up_Pressed       = false;
            private bool Down_Pressed     = false;
            private bool Left_Pressed     = false;
            private bool Right_Pressed    = false;
            private bool A_Pressed        = false;
            private bool B_Pressed        = false;
            private bool Minus_Pressed    = false;
            private bool Home_Pressed     = false;
            private bool Plus_Pressed     = false;
            private bool One_Pressed      = false;
            private bool Two_Pressed      = false;
            /// <summary>
            /// Whether the first and second IR dots were found; the midpoint and the target are
            /// shown only when both are.
            /// </summary>
            private bool Sensor1Found     = false;
            private bool Sensor2Found     = false;
            /// <summary>
            /// Reported dot sizes, multiplied by 12 to get the diameter of the drawn circle.
            /// </summary>
            private int LED1_Size         = 0;
            private int LED2_Size         = 0;
            /// <summary>
            /// Display flags changed by the tracking handlers and read by movePoints; multipoint
            /// mode forces raw points on and the target off.
            /// </summary>
            private Boolean IsMultiPointMode;
            private Boolean showTargetPoint;
            private Boolean showRawPoints;
        #endregion
        
            #region RegularRutines
                /// <summary>
                /// Subscribes before connecting so the first report already reaches the handler,
                /// then requests IR plus accelerometer reports. All LEDs are turned off so they
                /// match the unchecked Light flags. Raw points start visible and the target hidden,
                /// which matches normal mode.
                /// </summary>
                public Window1()
                {
                    InitializeComponent();
                    wm = new Wiimote();
                    wm.WiimoteChanged += wm_OnWiimoteChanged;
                    wm.Connect();
                    wm.SetReportType(Wiimote.InputReport.IRAccel, true);

                    wm.SetLEDs(false, false, false, false);
                    IsMultiPointMode = false;
                    showTargetPoint = false;
                    showRawPoints = true;
                    // Rendering fires on the UI thread once per frame, so controls refresh at
                    // frame rate however many reports arrive in between.
                    CompositionTarget.Rendering += CompositionTarget_Rendering;
                }
                
                private void wm_OnWiimoteChanged(object sender, WiimoteChangedEventArgs args)
                {
                    // The handler copies the state into fields under the mutex. The rendering
                    // handler reads those fields under the same mutex to update the controls.
                    m.WaitOne();
                    WiimoteState ws = args.WiimoteState;
                    // Each value overwrites the previous report's, so of several reports arriving
                    // between two frames only the last is ever displayed.
                    Sensor1Found = ws.IRState.Found1;
                    Sensor2Found = ws.IRState.Found2;
                    point1.X = ws.IRState.RawX1;
                    point1.Y = ws.IRState.RawY1;
                    point2.X = ws.IRState.RawX2;
                    point2.Y = ws.IRState.RawY2;
                    midPoint.X = ws.IRState.RawMidX;
                    midPoint.Y = ws.IRState.RawMidY;
                    AccelX = ws.AccelState.X;
                    AccelY = ws.AccelState.Y;
                    AccelZ = ws.AccelState.Z;
                    Up_Pressed      = ws.ButtonState.Up;
                    Down_Pressed    = ws.ButtonState.Down;
                    Left_Pressed    = ws.ButtonState.Left;
                    Right_Pressed   = ws.ButtonState.Right;
                    A_Pressed       = ws.ButtonState.A;
                    B_Pressed       = ws.ButtonState.B;
                    Minus_Pressed   = ws.ButtonState.Minus;
                    Home_Pressed    = ws.ButtonState.Home;
                    Plus_Pressed    = ws.ButtonState.Plus;
                    One_Pressed     = ws.ButtonState.One;
                    Two_Pressed     = ws.ButtonState.Two;
                    BatteryMeter    = ws.Battery;
                    LED1_Size       = ws.IRState.Size1;
                    LED2_Size       = ws.IRState.Size2;
                    m.ReleaseMutex();
                }
                
                /// <summary>
                /// Holds the mutex for both updates so that positions, texts and bars in one frame
                /// all come from the same report.
                /// </summary>
                private void CompositionTarget_Rendering(object sender, EventArgs e)
                {
                    m.WaitOne();
                    movePoints();
                    displayWiiData();
                    m.ReleaseMutex();
                }
            #endregion
            
            #region DataHandlingStuff
                /// <summary>
                /// Scales a raw point by dividing X by 1023 and Y by 767, so a raw point at those
                /// values lands on the far edge. For example, X 512 on an 800 wide canvas gives
                /// about 400.4. In multipoint mode both axes are then mirrored, so the same point
                /// lands at about 399.6.
                /// </summary>
                public Point ConvertForScreen(Point targetPoint, double targetWidth, double targetHeight)
                {
                    double newX = targetPoint.X * targetWidth / 1023.0;
                    double newY = targetPoint.Y * targetHeight / 767.0;
                    
                    if (IsMultiPointMode == true)
                    {
                        newX = targetWidth - newX;
                        newY = targetHeight - newY;
                    }
                    
                    return new Point(newX, newY);
                }
                
                /// <summary>
                /// Sets visibility first, then always updates every position and text, even for
                /// hidden dots, so a dot reappears at its current place.
                /// </summary>
                private void movePoints()
                {
                    if (showRawPoints == true)
                    {
                        if (Sensor1Found == true)
                        {
                            VisiblePoint1.Visibility = Visibility.Visible;
                        } else {
                            VisiblePoint1.Visibility = Visibility.Hidden;
                        }
                        if (Sensor2Found == true)
                        {
                            VisiblePoint2.Visibility = Visibility.Visible;
                        } else {
                            VisiblePoint2.Visibility = Visibility.Hidden;
                        }
                        // The midpoint needs both dots, so it is hidden unless both sensors report
                        // one.
                        if (Sensor1Found == true && Sensor2Found == true)
                        {
                            VisibleMidPoint.Visibility = Visibility.Visible;
                        } else {
                            VisibleMidPoint.Visibility = Visibility.Hidden;
                        }
                    } else {
                        VisibleMidPoint.Visibility = Visibility.Hidden;
                        VisiblePoint1.Visibility = Visibility.Hidden;
                        VisiblePoint2.Visibility = Visibility.Hidden;
                    }

                    // The target also needs both dots, and its visibility does not depend on the
                    // raw points flag.
                    if (showTargetPoint == true && Sensor1Found == true && Sensor2Found == true)
                    {
                        TargetPoint.Visibility = Visibility.Visible;
                    } else {
                        TargetPoint.Visibility = Visibility.Hidden;
                    }

                    Point1X_Text.Text = Convert.ToString(point1.X) + ", ";
                    Point1Y_Text.Text = Convert.ToString(point1.Y);
                    // Uses the canvas's current rendered size, so the dots follow window resizing.
                    Point placePoint1 = ConvertForScreen(point1, LEDCanvas.ActualWidth, LEDCanvas.ActualHeight);
                    VisiblePoint1.SetValue(Canvas.LeftProperty, placePoint1.X);
                    VisiblePoint1.SetValue(Canvas.TopProperty, placePoint1.Y);
                    // Size times 12 is always even, so the integer division for the radius never
                    // truncates. Size 3 gives a 36 wide circle with radius 18, a fully round
                    // border; size 0 gives an invisible circle.
                    int diameter1 = LED1_Size * 12;
                    Double radius1 = diameter1 / 2;
                    Point1Circle.Width = diameter1;
                    Point1Circle.Height = diameter1;
                    Point1Circle.CornerRadius = new CornerRadius(radius1);

                    Point2X_Text.Text = Convert.ToString(point2.X) + ", ";
                    Point2Y_Text.Text = Convert.ToString(point2.Y);
                    Point placePoint2 = ConvertForScreen(point2, LEDCanvas.ActualWidth, LEDCanvas.ActualHeight);
                    VisiblePoint2.SetValue(Canvas.LeftProperty, placePoint2.X);
                    VisiblePoint2.SetValue(Canvas.TopProperty, placePoint2.Y);
                    int diameter2 = LED2_Size * 12;
                    Double radius2 = diameter2 / 2;
                    Point2Circle.Width = diameter2;
                    Point2Circle.Height = diameter2;
                    Point2Circle.CornerRadius = new CornerRadius(radius2);

                    MidX_Text.Text = Convert.ToString(midPoint.X) + ", ";
                    MidY_Text.Text = Convert.ToString(midPoint.Y);
                    Point placeMidPoint = ConvertForScreen(midPoint, LEDCanvas.ActualWidth, LEDCanvas.ActualHeight);
                    VisibleMidPoint.SetValue(Canvas.LeftProperty, placeMidPoint.X);
                    VisibleMidPoint.SetValue(Canvas.TopProperty, placeMidPoint.Y);
                    LED1Size.Text = Convert.ToString(LED1_Size);
                    LED2Size.Text = Convert.ToString(LED2_Size);

                    // The target mirrors the midpoint horizontally within the canvas: with width
                    // 800 and the midpoint at 300 it sits at 500, and Y is kept. In multipoint
                    // mode the midpoint is already mirrored, so this flips X back.
                    double newX = LEDCanvas.ActualWidth - placeMidPoint.X;
                    TargetPoint.SetValue(Canvas.LeftProperty, newX);
                    TargetPoint.SetValue(Canvas.TopProperty, placeMidPoint.Y);
                    // Convert.ToInt16 rounds the coordinates to whole numbers for the readout.
                    TargetX_Text.Text = Convert.ToString(Convert.ToInt16(newX)) + ", ";
                    TargetY_Text.Text = Convert.ToString(Convert.ToInt16(placeMidPoint.Y)) + ", ";

                }
                
                /// <summary>
                /// Pushes acceleration, buttons and battery into their controls; it is called only
                /// from the rendering handler with the mutex held.
                /// </summary>
                private void displayWiiData()
                {
                    
                    XAccelText.Text = Convert.ToString(AccelX);
                    // Each axis uses two bars. For AccelX of -0.5 the negative bar gets 0.5 and
                    // the positive bar gets -0.5, which the bar coerces up to its Minimum, so with
                    // a Minimum of zero only the side matching the sign fills.
                    XAccellProgressPositive.Value = AccelX;
                    XAccellProgressNegative.Value = -AccelX;

                    YAccelText.Text = Convert.ToString(AccelY);
                    YAccellProgressPositive.Value = AccelY;
                    YAccellProgressNegative.Value = -AccelY;

                    ZAccelText.Text = Convert.ToString(AccelZ);
                    ZAccellProgressPositive.Value = AccelZ;
                    ZAccellProgressNegative.Value = -AccelZ;
                    
                    DirectionalUp.IsChecked     = Up_Pressed;
                    DirectionalDown.IsChecked   = Down_Pressed;
                    DirectionalLeft.IsChecked   = Left_Pressed;
                    DirectionalRight.IsChecked  = Right_Pressed;
                    A_Btn.IsChecked             = A_Pressed;
                    Minus_Btn.IsChecked         = Minus_Pressed;
                    Home_Btn.IsChecked          = Home_Pressed;
                    Plus_Btn.IsChecked          = Plus_Pressed;
                    One_ToggleBtn.IsChecked     = One_Pressed;
                    Two_ToggleBtn.IsChecked     = Two_Pressed;
                    B_Toggle.IsChecked          = B_Pressed;
                    BatteryProgress.Value       = BatteryMeter;
                    // Scales the raw value against 256 in float arithmetic, so a value of 128
                    // shows as 50%.
                    float batteryPrint = BatteryMeter * 100 / 256;
                    BatteryMeter_Text.Text      = Convert.ToString(batteryPrint) + "%";
                }
            #endregion
            
            #region LightRoot
                /// <summary>
                /// Each LED handler updates one flag and resends all four, so toggling one LED
                /// leaves the others as they were.
                /// </summary>
                private void LED1_Checked(object sender, RoutedEventArgs e)
                {
                    Light1 = true;
                    wm.SetLEDs(Light1, Light2, Light3, Light4);
                }

                private void LED2_Checked(object sender, RoutedEventArgs e)
                {
                    Light2 = true;
                    wm.SetLEDs(Light1, Light2, Light3, Light4);
                }

                private void LED3_Checked(object sender, RoutedEventArgs e)
                {
                    Light3 = true;
                    wm.SetLEDs(Light1, Light2, Light3, Light4);
                }

                private void LED4_Checked(object sender, RoutedEventArgs e)
                {
                    Light4 = true;
                    wm.SetLEDs(Light1, Light2, Light3, Light4);
                }

                private void LED1_Unchecked(object sender, RoutedEventArgs e)
                {
                    Light1 = false;
                    wm.SetLEDs(Light1, Light2, Light3, Light4);
                }

                private void LED2_Unchecked(object sender, RoutedEventArgs e)
                {
                    Light2 = false;
                    wm.SetLEDs(Light1, Light2, Light3, Light4);
                }

                private void LED3_Unchecked(object sender, RoutedEventArgs e)
                {
                    Light3 = false;
                    wm.SetLEDs(Light1, Light2, Light3, Light4);
                }

                private void LED4_Unchecked(object sender, RoutedEventArgs e)
                {
                    Light4 = false;
                    wm.SetLEDs(Light1, Light2, Light3, Light4);
                }
            #endregion

            #region RumbleRoot
                /// <summary>
                /// Rumble follows the checkbox directly, with no stored state.
                /// </summary>
                private void CheckRumble(object sender, RoutedEventArgs e){
                    wm.SetRumble(true);
                }
                
                private void UnCheckRumble(object sender, RoutedEventArgs e){
                    wm.SetRumble(false);
                }
            #endregion
            
            #region TrackingRoot
                /// <summary>
                /// Multipoint mode mirrors both axes in ConvertForScreen, forces raw points on and
                /// the target off, and disables both checkboxes so they cannot change the flags
                /// while it is active.
                /// </summary>
                private void MakeMultiPoint(object sender, RoutedEventArgs e)
                {
                    IsMultiPointMode = true;
                    showTargetCheck.IsEnabled = false;
                    ShowRawPointsCheck.IsEnabled = false;
                    showTargetPoint = false;
                    showRawPoints = true;
                }
                
                /// <summary>
                /// Leaving multipoint mode restores both flags from the checkboxes, whose ticks
                /// stay as they were while disabled.
                /// </summary>
                private void MakeNormalMode(object sender, RoutedEventArgs e)
                {
                    IsMultiPointMode = false;
                    showTargetCheck.IsEnabled = true;
                    showTargetPoint = showTargetCheck.IsChecked.Value;
                    ShowRawPointsCheck.IsEnabled = true;
                    showRawPoints = ShowRawPointsCheck.IsChecked.Value;
                }
                
                /// <summary>
                /// These checkbox handlers only set flags, and movePoints applies them on the next
                /// frame.
                /// </summary>
                private void MakeTargetVisible(object sender, RoutedEventArgs e)
                {
                    showTargetPoint = true;
                }
                
                private void HideTarget(object sender, RoutedEventArgs e)
                {
                    showTargetPoint = false;
                }
                
                private void MakeRawPointsVisible(object sender, RoutedEventArgs e)
                {
                    showRawPoints = true;
                }
                
                private void HideRawPoints(object sender, RoutedEventArgs e)
                {
                    showRawPoints = false;
                }
            #endregion
	}
}
