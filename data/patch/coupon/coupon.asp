<html><body>Coupon</body></html>
