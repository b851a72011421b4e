/*
 * Holds one drive's connection, power, error and rebuild flags with its LD number, product name
 * and signature; the constructor sets every flag false, the number to 0 and both strings to empty,
 * so no field starts null.
 */
namespace ZenriTec {
public class HddStatus {
    public bool Connected { get; set; }
    public bool PowerOn { get; set; }

    public bool ConnectionError { get; set; }
    public bool StatusError { get; set; }
    public bool Rebuiding { get; set; }
    public int LdNumber { get; set; }
    public string ProductName { get; set; }
    public string Signature { get; set; }
    public bool E30Occurred { get; set; }
    public bool E90Occurred { get; set; }

    public HddStatus() {
      this.Connected = false;
      this.PowerOn = false;

      this.ConnectionError = false;
      this.StatusError = false;
      this.Rebuiding = false;
      this.LdNumber = 0;
      this.ProductName = "";
      this.Signature = "";
      this.E30Occurred = false;
      this.E90Occurred = false;
    }
  }
}
