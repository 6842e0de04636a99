<?xml version="1.0" encoding="UTF-8"?>
<!-- Stand-in for SAT's cadenaoriginal_TFD_1_0.xslt (not SAT's file): ||version|UUID|FechaTimbrado|selloCFD|noCertificadoSAT|| of the tfd:TimbreFiscalDigital. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:tfd="http://www.sat.gob.mx/TimbreFiscalDigital">
  <xsl:output method="text" encoding="UTF-8"/>
  <xsl:template match="/">
    <xsl:for-each select="(//tfd:TimbreFiscalDigital)[1]">
      <xsl:value-of select="concat('||', normalize-space(@version), '|', normalize-space(@UUID), '|', normalize-space(@FechaTimbrado), '|', normalize-space(@selloCFD), '|', normalize-space(@noCertificadoSAT), '||')"/>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
